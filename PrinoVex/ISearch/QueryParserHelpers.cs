/*
 * Checks and tidies search query text. ValidateBooleanQuery runs a recursive-descent syntax check:
 * TokenizeBooleanQuery splits the text into parentheses, quoted or bare terms and case-insensitive
 * AND/OR/NOT keywords, closing with an End token, and the ParseBoolean methods walk that list
 * through one position index shared by ref, with OR binding looser than AND. No tree is built;
 * every syntax error is a FormatException that ValidateBooleanQuery turns into its out message.
 * The other methods are independent string tests and normalizers for whitespace, outer quotes,
 * regex escaping and simple email or single-word shapes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace PrinoVex.ISearch
{
    public static class QueryParserHelpers
    {
        /// <summary>
        /// End is always the last token, and ParseBooleanPrimary throws rather than step past it,
        /// so tokens[position] never runs off the list.
        /// </summary>
        private enum BooleanTokenKind
        {
            Atom,
            And,
            Or,
            Not,
            LeftParen,
            RightParen,
            End,
        }

        private sealed class BooleanToken
        {
            internal BooleanTokenKind Kind;
            internal String Text;
            /// <summary>
            /// Zero-based character offset into the query; every message adds 1 to show a one-based
            /// position.
            /// </summary>
            internal Int32 Position;
        }

        /// <summary>
        /// Returns true with a null error when the whole query parses, otherwise false with a
        /// readable message; null or whitespace-only input fails before tokenizing.
        /// </summary>
        public static Boolean ValidateBooleanQuery(String query, out String error)
        {
            error = null;
            if (String.IsNullOrWhiteSpace(query))
            {
                error = "Enter a query before searching.";
                return false;
            }

            try
            {
                var tokens = TokenizeBooleanQuery(query);
                Int32 position = 0;
                ParseBooleanOr(tokens, ref position);
                // Leftover tokens after the top-level parse are rejected: for "a )" the tokens are
                // Atom, RightParen, End, the parse consumes only "a", and the message reports
                // position 3.
                if (tokens[position].Kind != BooleanTokenKind.End)
                    throw new FormatException("Unexpected token at position " + (tokens[position].Position + 1) + ".");
                return true;
            }
            catch (FormatException ex)
            {
                error = ex.Message;
                return false;
            }
        }

        private static List<BooleanToken> TokenizeBooleanQuery(String query)
        {
            var tokens = new List<BooleanToken>();
            Int32 position = 0;
            while (position < query.Length)
            {
                if (Char.IsWhiteSpace(query[position]))
                {
                    ++position;
                    continue;
                }

                Int32 start = position;
                if (query[position] == '(')
                {
                    tokens.Add(new BooleanToken { Kind = BooleanTokenKind.LeftParen, Position = position++ });
                    continue;
                }
                if (query[position] == ')')
                {
                    tokens.Add(new BooleanToken { Kind = BooleanTokenKind.RightParen, Position = position++ });
                    continue;
                }

                StringBuilder buffer = new StringBuilder();
                Boolean inQuotes = false;
                Boolean isEscaped = false;
                // A term runs to whitespace or a parenthesis outside quotes, so a quoted phrase
                // with spaces stays one token, and a backslash makes the next character literal so
                // an escaped quote doesn't toggle quoting.
                while (position < query.Length)
                {
                    Char current = query[position];
                    if (!inQuotes && (Char.IsWhiteSpace(current) || current == '(' || current == ')'))
                        break;

                    buffer.Append(current);
                    ++position;
                    // The escaped character is already appended; skipping here keeps it out of the
                    // backslash and quote checks.
                    if (isEscaped)
                    {
                        isEscaped = false;
                        continue;
                    }
                    if (current == '\\')
                    {
                        isEscaped = true;
                    }
                    else if (current == '"')
                    {
                        inQuotes = !inQuotes;
                    }
                }

                if (inQuotes)
                    throw new FormatException("Unclosed quoted phrase starting at position " + (start + 1) + ".");

                String value = buffer.ToString();
                Int32 closingQuote = value.IndexOf('"');
                // Catches an empty phrase such as two bare quotes: the first quote is at index 0,
                // which equals length 2 minus 2.
                if (closingQuote >= 0 && closingQuote == value.Length - 2)
                    throw new FormatException("Quoted phrases cannot be empty (position " + (start + 1) + ").");

                // Keywords match only as whole tokens, in any case; a quoted AND keeps its quotes
                // and is treated as a term.
                BooleanTokenKind kind = String.Equals(value, "AND", StringComparison.OrdinalIgnoreCase) ? BooleanTokenKind.And :
                    String.Equals(value, "OR", StringComparison.OrdinalIgnoreCase) ? BooleanTokenKind.Or :
                    String.Equals(value, "NOT", StringComparison.OrdinalIgnoreCase) ? BooleanTokenKind.Not :
                    BooleanTokenKind.Atom;
                tokens.Add(new BooleanToken { Kind = kind, Text = value, Position = start });
            }

            tokens.Add(new BooleanToken { Kind = BooleanTokenKind.End, Position = query.Length });
            return tokens;
        }

        /// <summary>
        /// Parses one AND-level group and then any number of OR-group pairs, so "a OR b AND c"
        /// groups b with c.
        /// </summary>
        private static void ParseBooleanOr(List<BooleanToken> tokens, ref Int32 position)
        {
            ParseBooleanAnd(tokens, ref position);
            while (tokens[position].Kind == BooleanTokenKind.Or)
            {
                ++position;
                ParseBooleanAnd(tokens, ref position);
            }
        }

        /// <summary>
        /// Terms must be joined by an explicit AND or NOT: in "a b" this stops after "a" and
        /// ValidateBooleanQuery reports the "b" at position 3.
        /// </summary>
        private static void ParseBooleanAnd(List<BooleanToken> tokens, ref Int32 position)
        {
            ParseBooleanPrimary(tokens, ref position);
            while (tokens[position].Kind == BooleanTokenKind.And)
            {
                ++position;
                // NOT is allowed straight after AND, so "a AND NOT b" is valid.
                if (tokens[position].Kind == BooleanTokenKind.Not)
                {
                    ++position;
                    ParseBooleanPrimary(tokens, ref position);
                }
                else
                {
                    ParseBooleanPrimary(tokens, ref position);
                }
            }
            // Trailing NOT chains come only after the AND loop, so "a NOT b NOT c" passes but "a
            // NOT b AND c" leaves AND unconsumed and is rejected.
            while (tokens[position].Kind == BooleanTokenKind.Not)
            {
                ++position;
                ParseBooleanPrimary(tokens, ref position);
            }
        }

        /// <summary>
        /// A primary is a term or a parenthesised OR expression; a leading NOT, as in "NOT a",
        /// falls to the final operator message because it is neither.
        /// </summary>
        private static void ParseBooleanPrimary(List<BooleanToken> tokens, ref Int32 position)
        {
            BooleanToken token = tokens[position];
            if (token.Kind == BooleanTokenKind.LeftParen)
            {
                ++position;
                ParseBooleanOr(tokens, ref position);
                if (tokens[position].Kind != BooleanTokenKind.RightParen)
                    throw new FormatException("Missing closing parenthesis for the group starting at position " + (token.Position + 1) + ".");
                ++position;
            }
            else if (token.Kind == BooleanTokenKind.Atom)
            {
                ++position;
            }
            else
            {
                if (token.Kind == BooleanTokenKind.End)
                    throw new FormatException("The query ends where a search term or opening parenthesis is required.");
                if (token.Kind == BooleanTokenKind.RightParen)
                    throw new FormatException("Unexpected closing parenthesis at position " + (token.Position + 1) + ".");
                throw new FormatException("An AND/OR operator must have a search term or group on both sides (position " + (token.Position + 1) + ").");
            }
        }

        /// <summary>
        /// Null or empty gives an empty string; otherwise non-breaking spaces become spaces, each
        /// whitespace run collapses to one space and the ends are trimmed, so "  a \t b " becomes
        /// "a b".
        /// </summary>
        public static String NormalizeQuery(String value)
        {
            if (String.IsNullOrEmpty(value))
                return String.Empty;

            value = value.Replace('\u00A0', ' ');
            return Regex.Replace(value, @"\s+", " ").Trim();
        }

        public static Boolean IsDoubleQuotedQuery(String query)
        {
            String value = NormalizeQuery(query);
            // The length check stops a lone quote from counting as both the opening and the
            // closing quote.
            return value.Length >= 2 && value.StartsWith("\"") && value.EndsWith("\"");
        }

        public static Boolean IsSingleQuotedQuery(String query)
        {
            String value = NormalizeQuery(query);
            return value.Length >= 2 && value.StartsWith("'") && value.EndsWith("'");
        }

        public static Boolean IsExactQuery(String query)
        {
            return IsDoubleQuotedQuery(query) || IsSingleQuotedQuery(query);
        }

        /// <summary>
        /// Removes only one matching pair after normalizing and trims the inside, so a quoted " foo
        /// " becomes "foo"; a lone quote or mismatched pair comes back normalized but otherwise
        /// unchanged.
        /// </summary>
        public static String StripOuterQuotes(String query)
        {
            String value = NormalizeQuery(query);
            if ((value.StartsWith("\"") && value.EndsWith("\"")) ||
                (value.StartsWith("'") && value.EndsWith("'")))
            {
                if (value.Length >= 2)
                    return value.Substring(1, value.Length - 2).Trim();
            }
            return value;
        }

        public static String NormalizeSearchText(String value)
        {
            if (String.IsNullOrEmpty(value))
                return String.Empty;

            value = value.Replace('\u00A0', ' ');
            // Same steps as NormalizeQuery, then lowercased with the invariant culture.
            return Regex.Replace(value, @"\s+", " ").Trim().ToLowerInvariant();
        }

        public static String EscapeRegex(String value)
        {
            if (String.IsNullOrEmpty(value))
                return String.Empty;

            // $0 is the whole match, so each listed metacharacter gets a backslash before it:
            // "a.b" becomes "a\.b".
            return Regex.Replace(
                value,
                @"[.*+?^${}()|[\]\\]",
                "\\$0"
            );
        }

        public static Boolean IsEmailLike(String value)
        {
            if (String.IsNullOrEmpty(value))
                return false;

            String normalized = value.Trim();
            return Regex.IsMatch(normalized, @"^[^\s@]+@[^\s@]+\.[^\s@]+$");
        }

        public static Boolean IsSinglePlainWord(String value)
        {
            if (String.IsNullOrEmpty(value))
                return false;

            String normalized = value.Trim();
            // After trimming, only ASCII letters, digits and underscore pass, so "foo-bar" and
            // accented letters fail.
            return Regex.IsMatch(normalized, @"^[A-Za-z0-9_]+$");
        }
    }
}
