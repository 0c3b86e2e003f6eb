// Stand-in for Microsoft.Office.Interop.Word: Word is a host program and not here. A document
// keeps the text set on its Range, and SaveAs2 writes it into a real .docx through NPOI, one
// paragraph a line. Both call shapes are served: without arguments, and with ref object ones.
using System.Collections.Generic;
using System.IO;
using NPOI.XWPF.UserModel;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Documents.Add puts each document in a list it shares with that document, which Close and
    /// Quit empty. Unlike Word, every ref object argument is ignored, so Range(Start, End) covers
    /// the whole text and SaveAs2 writes .docx whatever FileFormat asks for.
    /// </summary>
    public class _Application
    {
        public Documents Documents { get; } = new Documents();

        public void Quit()
        {
            Documents.Open.Clear();
        }

        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            Quit();
        }
    }

    public class Application : _Application
    {
    }

    public class Documents
    {
        internal readonly List<_Document> Open = new List<_Document>();

        public Document Add()
        {
            Document document = new Document(Open);
            Open.Add(document);
            return document;
        }

        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
        {
            return Add();
        }
    }

    public class _Document
    {
        private readonly List<_Document> _open;
        internal string Text = "";

        internal _Document(List<_Document> open)
        {
            _open = open;
        }

        public Range Range()
        {
            return new Range(this);
        }

        public Range Range(ref object Start, ref object End)
        {
            return Range();
        }

        public void SaveAs2(ref object FileName)
        {
            XWPFDocument docx = new XWPFDocument();
            foreach (string line in Text.Split('\n'))
            {
                docx.CreateParagraph().CreateRun().SetText(line.TrimEnd('\r'));
            }
            using (FileStream stream = File.Create((string)FileName))
            {
                docx.Write(stream);
            }
        }

        public void SaveAs2(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts,
            ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding,
            ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks,
            ref object CompatibilityMode)
        {
            SaveAs2(ref FileName);
        }

        public void Close()
        {
            _open.Remove(this);
        }

        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            Close();
        }
    }

    public class Document : _Document
    {
        internal Document(List<_Document> open) : base(open)
        {
        }
    }

    public class Range
    {
        private readonly _Document _document;

        internal Range(_Document document)
        {
            _document = document;
        }

        public string Text
        {
            get { return _document.Text; }
            set { _document.Text = value; }
        }
    }
}
