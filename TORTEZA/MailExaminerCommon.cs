using System.IO;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>Reads the program's XML data files; they ship as plain XML.</summary>
    public class FileProtection
    {
        public string DecryptXMLFile(string path)
        {
            return File.ReadAllText(path);
        }
    }
}
