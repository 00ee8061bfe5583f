/*
 * Pulls plain text out of a PDF by opening it with iTextSharp's PdfReader, taking each page's
 * content stream bytes and scanning them for text shown inside BT…ET text objects. ExtractText
 * walks the pages in order and passes each byte array to ExtractTextFromPDFBytes. That method
 * keeps a sliding window of recent characters and asks CheckToken whether a text operator has just
 * ended, then adds line breaks or spaces to match. Text goes into an instance StringBuilder that
 * is never cleared, so repeated calls on one instance return the text of every file read so far.
 */
using Lucene.Net.Analysis;
using Lucene.Net.Index;
using System;
using System.Text;

using iTextSharp.text.pdf;
using System.Security.Cryptography;

namespace PrinoVex.ISearch.EMLSearch
{
    public class PDFParser
    {
        #region PDFParser Extraction

        /// <summary>
        /// Shared by every ExtractText call on this instance; each page's text is appended here
        /// followed by a space.
        /// </summary>
        private StringBuilder strPDFText = new StringBuilder();
        public string ExtractText(string inFileName)
        {
            MessageClass.ObjLogger.Info("---PDFParser--In ExtractText Method");
            PdfReader pdfReader = null;
            try
            {
                pdfReader = new PdfReader(inFileName);

                int totalLen = 68;

                float charUnit = ((float)totalLen) / ((float)pdfReader.NumberOfPages);

                int nRec = 0;

                float fTemp = 0;
                // PdfReader numbers pages from 1, so the loop runs from 1 up to and including
                // NumberOfPages.
                for (int page = 1; page <= pdfReader.NumberOfPages; page++)
                {
                    // The space keeps the last word of one page from running into the first word
                    // of the next.
                    strPDFText.Append(ExtractTextFromPDFBytes(pdfReader.GetPageContent(page))).Append(' ');
                }
            }
            catch (System.Runtime.InteropServices.SEHException SehEx)
            {
                // The exception is only logged, and the text collected before the failure is still
                // returned below.
                MessageClass.ObjLogger.Error("PDFParser->PDFParser() :: ErrorCode:'" + SehEx.ErrorCode.ToString() + "'");
                MessageClass.ObjLogger.Error("PDFParser->PDFParser() :: Message:'" + SehEx.Message + "'");
                MessageClass.ObjLogger.Error("PDFParser->PDFParser() :: StackTrace:'" + SehEx.StackTrace + "'");
            }
            catch (Exception Ex)
            {

            }
            finally
            {
                // Closing in finally releases the file even when reading a page throws.
                if (pdfReader != null)
                {
                    pdfReader.Close();
                }
                pdfReader = null;
            }

            MessageClass.ObjLogger.Info("---PDFParser--Out ExtractText Method");
            return strPDFText.ToString();
        }

        /// <summary>
        /// Size of the window of recent characters; CheckToken reads only its last four slots.
        /// </summary>
        static int _numberOfCharsToKeep = 15;
        /// <summary>
        /// Casts each byte straight to a char and returns only the characters found inside
        /// parentheses within text objects. Null or empty input gives "".
        /// </summary>
        private string ExtractTextFromPDFBytes(byte[] input)
        {
            char[] recent = null;
            if (input == null || input.Length == 0) return "";

            try
            {
                string resultString = "";

                // Flag showing if we are we currently inside a text object
                bool inTextObject = false;

                // Flag showing if the next character is literal
                // e.g. '\\' to get a '\' character or '\(' to get '('
                bool nextLiteral = false;

                // () Bracket nesting level. Text appears inside ()
                int bracketDepth = 0;

                // Keep previous chars to get extract numbers etc.:
                recent = new char[_numberOfCharsToKeep];
                for (int i = 0; i < _numberOfCharsToKeep; i++)
                    recent[i] = ' ';

                for (int i = 0; i < input.Length; i++)
                {
                    char c = (char)input[i];

                    if (inTextObject)
                    {
                        // Position the text
                        if (bracketDepth == 0)
                        {
                            // The window does not yet hold c, so an operator is seen only once a
                            // whitespace character follows it. Td or TD adds "\n\r", T* adds "\n"
                            // and Tj adds a space.
                            if (CheckToken(new string[] { "TD", "Td" }, recent))
                            {
                                resultString += "\n\r";
                            }
                            else
                            {
                                if (CheckToken(new string[] { "'", "T*", "\"" }, recent))
                                {
                                    resultString += "\n";
                                }
                                else
                                {
                                    if (CheckToken(new string[] { "Tj" }, recent))
                                    {
                                        resultString += " ";
                                    }
                                }
                            }
                        }

                        // End of a text object, also go to a new line.
                        if (bracketDepth == 0 &&
                            CheckToken(new string[] { "ET" }, recent))
                        {

                            // ET closes the text object only outside a string, so the letters ET
                            // inside parentheses are kept as text.
                            inTextObject = false;
                            resultString += " ";
                        }
                        else
                        {
                            // Start outputting text
                            if (c == '(' && bracketDepth == 0 && !nextLiteral)
                            {
                                // Only one level of parentheses is tracked. An unescaped '('
                                // inside a string is kept as text, and the first unescaped ')'
                                // ends the string.
                                bracketDepth = 1;
                            }
                            else
                            {
                                // Stop outputting text
                                if (c == ')' && bracketDepth == 1 && !nextLiteral)
                                {
                                    bracketDepth = 0;
                                }
                                else
                                {
                                    // Just a normal text character:
                                    if (bracketDepth == 1)
                                    {
                                        // Only print out next character no matter what. 
                                        // Do not interpret.
                                        if (c == '\\' && !nextLiteral)
                                        {
                                            // The character after a backslash is appended as it
                                            // is, so "\(" gives "(" and "\n" gives "n".
                                            nextLiteral = true;
                                        }
                                        else
                                        {
                                            // Keeps printable ASCII (32 to 126) and bytes 128 to
                                            // 254. Other characters are dropped, but they still
                                            // clear nextLiteral.
                                            if (((c >= ' ') && (c <= '~')) ||
                                                ((c >= 128) && (c < 255)))
                                            {
                                                resultString += c.ToString();
                                            }

                                            nextLiteral = false;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Store the recent characters for 
                    // when we have to go back for a checking
                    for (int j = 0; j < _numberOfCharsToKeep - 1; j++)
                    {
                        // Shifts the window left by one, dropping the oldest character, so the
                        // newest character always sits in the last slot.
                        recent[j] = recent[j + 1];
                    }
                    recent[_numberOfCharsToKeep - 1] = c;

                    // Start of a text object
                    if (!inTextObject && CheckToken(new string[] { "BT" }, recent))
                    {
                        // BT is checked after the shift, so the character just read counts as the
                        // whitespace that follows the operator.
                        inTextObject = true;
                    }
                }
                return resultString;
            }
            catch
            {
                // Any exception discards the partial text for the page and returns "" instead.
                return "";
            }
        }

        /// <summary>
        /// Returns true when a token's first two characters fill slots 12 and 13 of the 15 and
        /// slots 11 and 14 hold a space, CR or LF. For example, a window ending in " Td " matches
        /// "Td".
        /// </summary>
        private bool CheckToken(string[] tokens, char[] recent)
        {
            foreach (string token in tokens)
            {
                try
                {
                    if (((recent[_numberOfCharsToKeep - 3] == token[0]) &&
                        (recent[_numberOfCharsToKeep - 2] == token[1]) &&
                        ((recent[_numberOfCharsToKeep - 1] == ' ') ||
                        (recent[_numberOfCharsToKeep - 1] == 0x0d) ||
                        (recent[_numberOfCharsToKeep - 1] == 0x0a)) &&
                        ((recent[_numberOfCharsToKeep - 4] == ' ') ||
                        (recent[_numberOfCharsToKeep - 4] == 0x0d) ||
                        (recent[_numberOfCharsToKeep - 4] == 0x0a))))
                    {
                        return true;
                    }

                }
                catch (Exception Ex)
                {
                }

            }

            // Also reached when tokens is empty.
            return false;
        }


        #endregion
    }
}
