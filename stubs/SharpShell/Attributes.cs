// Stand-in for SharpShell: the association attribute the handlers carry.
using System;

namespace SharpShell.Attributes
{
  /// <summary>
  /// SharpShell also defines further kinds, such as AllFiles and Directory.
  /// </summary>
  public enum AssociationType
  {
    FileExtension,
    ClassOfExtension
  }

  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public class COMServerAssociationAttribute : Attribute
  {
    public COMServerAssociationAttribute(AssociationType associationType, params string[] associations)
    {
      AssociationType = associationType;
      Associations = associations;
    }

    public AssociationType AssociationType { get; private set; }
    public string[] Associations { get; private set; }
  }
}
