using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Xml;

namespace App.Geometry
{
	/// <summary>
	/// An XML element that fills an object from itself: each attribute and each child element
	/// sets the public property or field of the same name.
	/// </summary>
	public class ElementWrapper
	{
		private XmlElement element;

		public ElementWrapper(XmlElement Element)
		{
			this.element = Element;
		}

		public XmlElement Element
		{
			get
			{
				return this.element;
			}
		}

		/// <summary>
		/// Names are matched without regard to case. A child element whose member type is a
		/// concrete IXmlPersistable is loaded through LoadXml into a new instance; other values
		/// are converted from text with the invariant culture. Names with no matching member are
		/// skipped.
		/// </summary>
		public void ApplyTo(object target)
		{
			foreach (XmlAttribute attribute in this.element.Attributes)
			{
				ElementWrapper.SetMember(target, attribute.Name, attribute.Value, null);
			}
			foreach (XmlNode node in this.element.ChildNodes)
			{
				XmlElement child = node as XmlElement;
				if (child != null)
				{
					ElementWrapper.SetMember(target, child.Name, child.InnerText, child);
				}
			}
		}

		private static void SetMember(object target, string name, string text, XmlElement child)
		{
			BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
			PropertyInfo property = target.GetType().GetProperty(name, flags);
			if (property != null && property.CanWrite)
			{
				property.SetValue(target, ElementWrapper.ReadValue(property.PropertyType, text, child), null);
				return;
			}
			FieldInfo field = target.GetType().GetField(name, flags);
			if (field != null)
			{
				field.SetValue(target, ElementWrapper.ReadValue(field.FieldType, text, child));
			}
		}

		private static object ReadValue(Type type, string text, XmlElement child)
		{
			if (child != null && typeof(IXmlPersistable).IsAssignableFrom(type))
			{
				IXmlPersistable value = (IXmlPersistable)Activator.CreateInstance(type);
				value.LoadXml(child);
				return value;
			}
			return TypeDescriptor.GetConverter(type).ConvertFromString(null, CultureInfo.InvariantCulture, text);
		}
	}
}
