using System;
using System.Text;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml;
using System.IO;

namespace tangible.Melvivio
{
#if!SILVERLIGHT
  [Serializable]
#endif
  public class JobDescription
  {
    public JobDescription()
    {
    }

    [XmlAttribute]
    [Browsable(false)]
    public string FileBaseName { get; set; }

    [Category("Projection")]
    [DisplayName("X Resolution")]
    [XmlAttribute]
    [Description("X Resolution / Width of the projected Image.")]
    [ReadOnly(true)]
    public int ProjectorResolution_X { get; set; }

    [Category("Projection")]
    [DisplayName("Y Resolution")]
    [Description("Y Resolution / Height of the projected Image.")]
    [ReadOnly(true)]
    [XmlAttribute]
    public int ProjectorResolution_Y { get; set; }

    [Category("Projection")]
    [DisplayName("Image Width (mm)")]
    [Description("Width (X) of the projected Image on the printing platform.")]
    [XmlAttribute]
    [ReadOnly(true)]
    public int ProjectionArea_MM_X { get; set; }

    [Category("Projection")]
    [DisplayName("Image Height (mm)")]
    [Description("Height (Y) of the projected Image on the printing platform.")]
    [XmlAttribute]
    [ReadOnly(true)]
    public int ProjectionArea_MM_Y { get; set; }

    [XmlAttribute]
    [Browsable(false)]
    public int Thickness { get; set; }

    [XmlAttribute]
    [Browsable(false)]
    public bool IsHollow { get; set; }

    [Category("Printing")]
    [DisplayName("Layers")]
    [Description("Number of Slices needed to print the entire Model.")]
    [XmlAttribute]
    [ReadOnly(true)]
    public int SliceCount { get; set; }

    [Category("Printing")]
    [DisplayName("Layer Height (µm)")]
    [XmlAttribute]
    [Description("The Height of one Layer or Z-Resolution for the Motor.")]
    [ReadOnly(true)]
    public int SliceHeight_In_Micrometers { get; set; }

    [Category("Printing")]
    [DisplayName("Job Type")]
    [Description("The file can be meant for Production, Display only or TestImage.")]
    [XmlAttribute]
    [ReadOnly(true)]
    public JobType JobType { get; set; }

    [Category("Printing")]
    [DisplayName("Resin (ml)")]
    [Description("Resin usage when printing the entire Model.")]
    [XmlAttribute]
    [ReadOnly(true)]
    public int Volume_In_Milliliter { get; set; }

    public void Save(Stream stream)
    {
      var serializer = new XmlSerializer(typeof(JobDescription));
      serializer.Serialize(XmlWriter.Create(stream, new XmlWriterSettings
        {
          Indent = true,
          NewLineOnAttributes = true,
          CloseOutput = true,
          Encoding = Encoding.UTF8
        }), this);
    }

    public static JobDescription Load(Stream stream, uint length)
    {
      if (stream.CanSeek && length > stream.Length - stream.Position)
        throw new Exception("Invalid MetaData Length!");

      var content = new byte[length];
      stream.Read(content, 0, (int)length);

      using (var str = new MemoryStream(content))
      {
        var serializer = new XmlSerializer(typeof(JobDescription));

        return serializer.Deserialize(new StreamReader(str, Encoding.UTF8)) as JobDescription;
      }
    }
  }
}
