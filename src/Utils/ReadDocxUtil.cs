/*
 * Extracts a .docx file's text paragraph by paragraph into one string, appending "<br>&nbsp&nbsp"
 * after each paragraph.
 */
using NPOI.XWPF.UserModel;
using System;
using System.IO;

namespace 录音转文字.Utils
{
    public class ReadDocxUtil
    {
        /// <summary>
        /// A missing file gives "" rather than an error, and parse errors close the stream and are
        /// rethrown. Only body paragraphs are read, so table text is not included. Paragraphs "A"
        /// and "B" give "A&lt;br&gt;&amp;nbsp&amp;nbspB&lt;br&gt;&amp;nbsp&amp;nbsp".
        /// </summary>
        public static string ReadFileContentDoc(string filePath){
            string content = "";
            FileStream fs = null;
            if (File.Exists(filePath))
            {
                // 读取文件
                fs = new FileStream(filePath, FileMode.Open);

                try
                {
                        // 使用XWPFDocument类的构造函数 创建XWPFDocument对象 传入文件流
                   
                        XWPFDocument xwpfDocument = new XWPFDocument(fs);
                        

                        // 读取文字 遍历Paragraphs集合

                        foreach ( XWPFParagraph item in xwpfDocument.Paragraphs)
                        {

                            content +=item.ParagraphText + "<br>&nbsp&nbsp";
                      
                        }
                        fs.Close();
                    
                }
                catch (Exception)
                {
                    fs.Close();
                    throw;
                }
            }
     
            return content;
        }
    }
}
