namespace SyteVia.API.Common.Serialization
{
    /// <summary>
    /// Delegate for the helper.
    /// </summary>
    /// <param name="helper">Instance to read.</param>
    public delegate void XmlReaderHelperDelegate(XmlReaderHelper helper);
}
