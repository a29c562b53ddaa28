/*
 * Triangle made of three Vertex objects, with a Material color and a flag that marks pieces
 * produced by splitting. Its constructors build vertices from points, from whole vertices, or from
 * explicit points, normals and texture coordinates; all but the parameterless one set Material to
 * DefaultColors.Black. SplitTriangles and SplitTriangle classify triangles against cutter
 * triangles and collect kept or split pieces into a result list, filtered by a cull mode. WriteXml
 * and LoadXml persist the vertices as V1, V2 and V3 child elements.
 */
using System;
using System.Collections.Generic;

using System.Xml;

using System.Xml.XPath;

using OpenTK;

using OpenTK.Graphics.OpenGL;

using OpenTK.Input;

using System.Linq;


using System.ComponentModel;

namespace App.Geometry
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	internal partial class Triangle : IXmlPersistable
	{
		public Color42 Material;

		private bool isFragment;

		public Vertex FirstVertex = new Vertex();

		public Vertex SecondVertex = new Vertex();

		public Vertex ThirdVertex = new Vertex();

		public Triangle()
		{
		}

		/// <summary>
		/// The face normal is Vector3.Multiply of the edges B−A and C−A, normalized, and the other
		/// two vertices get copies of it; texture coordinates start as new TexCoord values.
		/// </summary>
		public Triangle(Vector3 A, Vector3 B, Vector3 C)
		{
			this.FirstVertex.Point = new Vector3(A);
			this.SecondVertex.Point = new Vector3(B);
			this.ThirdVertex.Point = new Vector3(C);
			this.FirstVertex.Normal = Vector3.Multiply(Vector3.Subtract(B, A), Vector3.Subtract(C, A));
			this.FirstVertex.Normal.Normalize();
			this.SecondVertex.Normal = new Vector3(this.FirstVertex.Normal);
			this.ThirdVertex.Normal = new Vector3(this.FirstVertex.Normal);
			this.FirstVertex.Texture = new TexCoord();
			this.SecondVertex.Texture = new TexCoord();
			this.ThirdVertex.Texture = new TexCoord();
			this.Material = DefaultColors.Black;
		}

		/// <summary>
		/// The given Vertex objects are stored as references, so later changes made through v1, v2
		/// or v3 show up in this triangle.
		/// </summary>
		public Triangle(Vertex v1, Vertex v2, Vertex v3)
		{
			this.FirstVertex = v1;
			this.SecondVertex = v2;
			this.ThirdVertex = v3;
			this.Material = DefaultColors.Black;
		}

		/// <summary>
		/// Points, normals and texture coordinates come from the arguments, one per vertex.
		/// </summary>
		public Triangle(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 n1, Vector3 n2, Vector3 n3, TexCoord t1, TexCoord t2, TexCoord t3)
		{
			this.FirstVertex.Point = new Vector3(p1);
			this.SecondVertex.Point = new Vector3(p2);
			this.ThirdVertex.Point = new Vector3(p3);
			this.FirstVertex.Normal = new Vector3(n1);
			this.SecondVertex.Normal = new Vector3(n2);
			this.ThirdVertex.Normal = new Vector3(n3);
			this.FirstVertex.Texture = new TexCoord(t1.U, t1.V);
			this.SecondVertex.Texture = new TexCoord(t2.U, t2.V);
			this.ThirdVertex.Texture = new TexCoord(t3.U, t3.V);
			this.Material = DefaultColors.Black;
		}

		/// <summary>
		/// Compares only the three points, position by position through the indexer. Normals,
		/// texture coordinates and Material are ignored, and the same points in another order
		/// compare unequal.
		/// </summary>
		public static bool operator ==(Triangle a, Triangle b)
		{
			for (int i = 0; i < 3; i++)
			{
				if (a[i].Point != b[i].Point)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Equals and GetHashCode keep the base behaviour, so they do not follow the point
		/// comparison made by == and !=.
		/// </summary>
		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static bool operator !=(Triangle a, Triangle b)
		{
			for (int i = 0; i < 3; i++)
			{
				if (a[i].Point != b[i].Point)
				{
					return true;
				}
			}
			return false;
		}

		public override string ToString()
		{
			string text = "";
			for (int i = 0; i < 3; i++)
			{
				text = string.Concat(text, "P", Convert.ToString(i), ": ", this[i].Point.ToString(), " ");
			}
			return text;
		}

		/// <summary>
		/// Every cutter is applied to the original triangles, not to earlier results: 2 cutters and
		/// 3 triangles make 6 SplitTriangle calls, and a triangle outside both cutters is added
		/// twice.
		/// </summary>
		public static List<Triangle> SplitTriangles(List<Triangle> triangles, List<Triangle> cutters, CullFace2 cullFace)
		{
			List<Triangle> list = new List<Triangle>();
			foreach (Triangle current in cutters)
			{
				foreach (Triangle current2 in triangles)
				{
					Triangle.SplitTriangle(list, current2, current, cullFace);
				}
			}
			return list;
		}

		/// <summary>
		/// Outside triangles are added whole unless cullFace is Front. Spanning ones are split into
		/// two lists: pieces of the first are marked as fragments and kept unless cullFace is Back,
		/// and pieces of the second are kept unless cullFace is Front. Coplanar and any other
		/// classification add nothing to result.
		/// </summary>
		public static void SplitTriangle(List<Triangle> result, Triangle triangle, Triangle cutter, CullFace2 cullFace)
		{
			List<Triangle> list = new List<Triangle>();
			List<Triangle> list2 = new List<Triangle>();
			switch (triangle.Classify(ref cutter))
			{
			case Smoothing2.Outside:
				if (cullFace != CullFace2.Front)
				{
					result.Add(triangle);
				}
				break;
			case Smoothing2.Spanning:
				triangle.Split(cutter, list, list2);
				if (cullFace != CullFace2.Back)
				{
					foreach (Triangle current in list)
					{
						current.isFragment = true;
						result.Add(current);
					}
				}
				if (cullFace != CullFace2.Front)
				{
					foreach (Triangle current2 in list2)
					{
						result.Add(current2);
					}
				}
				break;
			case Smoothing2.Coplanar:
				triangle.FirstVertex.Normal.DistanceToPlane(cutter.FirstVertex.Point, cutter.FirstVertex.Normal);
				break;
			}
		}

		/// <summary>
		/// All three child elements are created before any is appended, and they are appended in
		/// V1, V2, V3 order.
		/// </summary>
		public void WriteXml(XmlElement element)
		{
			XmlElement newChild = element.OwnerDocument.CreateElement("V1");
			this.FirstVertex.WriteXml(newChild);
			XmlElement newChild2 = element.OwnerDocument.CreateElement("V2");
			this.SecondVertex.WriteXml(newChild2);
			XmlElement newChild3 = element.OwnerDocument.CreateElement("V3");
			this.ThirdVertex.WriteXml(newChild3);
			element.AppendChild(newChild);
			element.AppendChild(newChild2);
			element.AppendChild(newChild3);
		}

		/// <summary>
		/// GetElementsByTagName searches all descendants, so each vertex loads from the first
		/// element of that name in document order, into the Vertex object already held.
		/// </summary>
		public void LoadXml(XmlElement element)
		{
			XmlElement v1 = (XmlElement)element.GetElementsByTagName("V1")[0];
			this.FirstVertex.LoadXml(v1);
			XmlElement v2 = (XmlElement)element.GetElementsByTagName("V2")[0];
			this.SecondVertex.LoadXml(v2);
			XmlElement v3 = (XmlElement)element.GetElementsByTagName("V3")[0];
			this.ThirdVertex.LoadXml(v3);
		}
	}
}
