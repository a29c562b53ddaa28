/*
 * Lists three job kinds; XML serialization writes and reads each as its number in text, such as
 * "1".
 */
using System;
using System.Xml.Serialization;

namespace tangible.Melvivio
{
    [Serializable]
    public enum JobType
    {

        [XmlEnum("0")]
        Production = 0,

        [XmlEnum("1")]
        DisplayOnly = 1,

        [XmlEnum("2")]
        StepperOnly = 2,

    }
}
