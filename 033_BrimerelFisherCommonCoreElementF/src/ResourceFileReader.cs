using System.IO;
using System.Reflection;
using System.Xml.Serialization;


namespace BrimerelFisher.CommonCore.ElementFormsControls
{
    /// <summary>
    /// The resource file reader.
    /// </summary>
    public static class ResourceFileReader
    {
        #region Public Methods and Operators

        /// <summary>
        /// The read file.
        /// </summary>
        /// <param name="assembly">
        /// The assembly.
        /// </param>
        /// <param name="fileName">
        /// The file name.
        /// </param>
        /// <returns>
        /// The collect elements in use.
        /// </returns>
        public static CollectionElementsInUse ReadFile(Assembly assembly, string fileName)
        {
            var retCollection = new CollectionElementsInUse();
            Stream xmlStream = null;
            FileStream xmlFile = null;
            TextReader xmlTextReader = null;
            string tempPath = string.Empty;

            try
            {
                // The resource name is the assembly's simple name (the text before the first comma
                // of FullName) with fileName appended as is. fileName must therefore start with
                // the separating dot.
                int val = assembly.FullName.IndexOf(",");
                string resourcePath = assembly.FullName.Substring(0, val) + fileName;

                // Look for the resource path and copy it to a file.
                xmlStream = assembly.GetManifestResourceStream(resourcePath);

                // Write it to temp directory and read from there.
                if (xmlStream != null)
                {
                    int length = (int)xmlStream.Length;
                    var buffer = new byte[length];
                    xmlStream.Read(buffer, 0, length);

                    // The copy goes to a fixed name in the temp folder, and FileMode.Create
                    // overwrites any file already there.
                    tempPath = System.IO.Path.GetTempPath() + fileName;
                    xmlFile = new FileStream(tempPath, FileMode.Create);
                    xmlFile.Write(buffer, 0, length);
                    xmlFile.Close();

                    xmlTextReader = (TextReader)new StreamReader(tempPath);

                    var xmlSerializer = new XmlSerializer(typeof(CollectionElementsInUse));
                    retCollection = (CollectionElementsInUse)xmlSerializer.Deserialize(xmlTextReader);
                    xmlTextReader.Close();
                }
            }
            catch
            {
                // Any failure yields null, whereas a missing resource yields an empty collection.
                retCollection = null;
            }
            finally
            {
                if (xmlStream != null)
                {
                    xmlStream.Close();

                    // The temp file is deleted only when the resource was found and its copy was
                    // opened.
                    if (xmlFile != null)
                    {
                        xmlFile.Close();
                        xmlTextReader.Close();
                        File.Delete(tempPath);
                    }
                }
            }

            return retCollection;
        }

        #endregion
    }
}
