namespace tangible.Melvivio {
    using System.Xml.Serialization;

    [System.Serializable()]
    public enum JobType
    {
        /// <summary>
        /// XmlSerializer writes and reads these strings, so renaming a member leaves the stored XML
        /// unchanged.
        /// </summary>
        [XmlEnum("0")]
        Production = 0,
        [XmlEnum("1")]
        DisplayOnly = 1,
        [XmlEnum("2")]
        StepperOnly = 2,
    }
}
