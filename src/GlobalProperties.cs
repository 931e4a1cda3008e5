using SyteVia.API.Common.Properties;

namespace SyteVia.API.Common
{
    /// <summary>
    /// Values taken from the library's settings.
    /// </summary>
    public static class GlobalProperties
    {
        /// <summary>
        /// Returns the address of the schema of the given type: the type name with ".xsd",
        /// in the folder of the setting SchemaXsdUrl.
        /// </summary>
        /// <param name="typeName">Name of the type whose schema is wanted.</param>
        /// <returns>Address of the type's schema.</returns>
        public static string GetSchemaXsdUrl(string typeName)
        {
            string schemaXsdUrl = Settings.Default.SchemaXsdUrl;
            // Keeps everything up to and including the last '/' or '\', so "a/b/c.xsd" gives
            // "a/b/". With neither separator, LastIndexOfAny gives -1 and the folder is empty.
            string folder = schemaXsdUrl.Substring(0, schemaXsdUrl.LastIndexOfAny(new char[] { '/', '\\' }) + 1);
            return folder + typeName + ".xsd";
        }
    }
}
