/*
 * Reads a 3DS binary model from an asset stream into geometry and material definitions held by
 * AssetRegistry. The file is a tree of chunks, and each chunk starts with a 6-byte header: a
 * 16-bit id and a 32-bit length that includes the header. ReadChunks, ReadMaterial, ReadTextureMap
 * and ReadMesh loop while their chunk's BytesRead is below its Length, adding each child's
 * BytesRead to it, so the counts must match the bytes actually taken from the stream. Each object
 * block becomes a named mesh with generated normals.
 */
using Engine.Resources;
using System;

namespace ThreeDsImport
{
	internal partial class ThreeDsLoader : LoaderBase
	{
		private enum ChunkId
		{
			Magic = 19789,
			Editor = 15677,
			Version = 2,
			Keyframer = 45056,
			MaterialBlock = 45055,
			MaterialName = 40960,
			MaterialAmbient = 40976,
			MaterialDiffuse = 40992,
			MaterialSpecular = 41008,
			MaterialShininess = 41024,
			MaterialTransparency = 41472,
			TextureFileName = 41728,
			ObjectBlock = 16384,
			TriangleMesh = 16640,
			Vertices = 16656,
			Faces = 16672,
			MaterialGroup = 16688,
			TexCoords = 16704,
			Transform = 16736
		}

		private class Chunk
		{
			public ushort Id;

			public uint Length;

			public int BytesRead;

			public Chunk(System.IO.BinaryReader reader)
			{
				this.Id = reader.ReadUInt16();
				this.Length = reader.ReadUInt32();
				// The 6 header bytes (2 for the id, 4 for the length) already count as read.
				this.BytesRead = 6;
			}
		}

		private System.IO.BinaryReader reader;

		public ThreeDsLoader(string file_name, string texturepath, SceneNode parentowner) : base(file_name, texturepath, parentowner)
		{
			System.IO.Stream bufferedStream = AssetManager.Open(file_name);
			this.reader = new System.IO.BinaryReader(bufferedStream);
			try
			{
				this.reader.BaseStream.Seek(0L, System.IO.SeekOrigin.Begin);
				ThreeDsLoader.Chunk chunk = new ThreeDsLoader.Chunk(this.reader);
				// The outer chunk must carry ChunkId.Magic. Otherwise loading stops with an
				// exception, and the finally block still closes the reader and the stream.
				if (chunk.Id != 19789)
				{
					throw new System.ApplicationException("Not a proper 3DS file.");
				}
				this.ReadChunks(chunk);
			}
			finally
			{
				this.reader.Close();
				bufferedStream.Close();
				bufferedStream.Dispose();
			}
		}

		private void ReadChunks(ThreeDsLoader.Chunk parent)
		{
			while (parent.BytesRead < (int)parent.Length)
			{
				ThreeDsLoader.Chunk chunk = new ThreeDsLoader.Chunk(this.reader);
				switch ((ChunkId)chunk.Id)
				{
				// The 4-byte version value is read only to keep the stream position and the byte
				// count in step.
				case ChunkId.Version:
					this.reader.ReadInt32();
					chunk.BytesRead += 4;
					break;
				case ChunkId.Editor:
				{
					// The first child of the editor chunk is skipped whole. The remaining children
					// are then parsed by recursing with the editor chunk as parent.
					ThreeDsLoader.Chunk child = new ThreeDsLoader.Chunk(this.reader);
					this.SkipChunk(child);
					chunk.BytesRead += child.BytesRead;
					this.ReadChunks(chunk);
					break;
				}
				case ChunkId.ObjectBlock:
				{
					string text = this.ReadString(chunk);
					ObjGeometry mesh = this.ReadMesh(chunk, text);
					// Normals are generated only after ReadMesh has consumed the whole object
					// block, so all vertices and faces are present.
					mesh.Name = text;
					mesh.GenerateNormals();
					break;
				}
				case ChunkId.MaterialBlock:
					this.ReadMaterial(chunk);
					break;
				default:
					this.SkipChunk(chunk);
					break;
				}
				parent.BytesRead += chunk.BytesRead;
			}
		}

		private void ReadMaterial(ThreeDsLoader.Chunk parent)
		{
			string name = string.Empty;
			MaterialDefinition material = new MaterialDefinition();
			while (parent.BytesRead < (int)parent.Length)
			{
				ThreeDsLoader.Chunk chunk = new ThreeDsLoader.Chunk(this.reader);
				switch ((ChunkId)chunk.Id)
				{
				case ChunkId.MaterialName:
					name = this.ReadString(chunk);
					material.Name = name;
					break;
				case ChunkId.MaterialAmbient:
					material.Ambient = this.ReadColor(chunk);
					break;
				case ChunkId.MaterialDiffuse:
					material.Diffuse = this.ReadColor(chunk);
					break;
				case ChunkId.MaterialSpecular:
					material.Specular = this.ReadColor(chunk);
					break;
				case ChunkId.MaterialShininess:
					material.Shininess = this.ReadPercentage(chunk);
					break;
				// The percentage value read first is dropped. The rest of this chunk is scanned
				// for a texture file name chunk.
				case ChunkId.MaterialTransparency:
					this.ReadPercentage(chunk);
					this.ReadTextureMap(chunk, material);
					break;
				default:
					this.SkipChunk(chunk);
					break;
				}
				parent.BytesRead += chunk.BytesRead;
			}
			// The material is registered once all its sub-chunks are read, even if no name chunk
			// was found and its name stays empty.
			AssetRegistry.Materials.Add(material);
		}

		private void ReadTextureMap(ThreeDsLoader.Chunk parent, MaterialDefinition material)
		{
			while (parent.BytesRead < (int)parent.Length)
			{
				ThreeDsLoader.Chunk chunk = new ThreeDsLoader.Chunk(this.reader);
				if ((ChunkId)chunk.Id == ChunkId.TextureFileName)
				{
					string fileName = this.ReadString(chunk);
					// The file name is lowercased and joined to TextureFolder. If that file is absent, the
					// same name with an .ibc extension is used without checking that it exists.
					string path = TextureFolder + fileName.ToLower();
					if (!System.IO.File.Exists(path))
					{
						path = System.IO.Path.ChangeExtension(path, ".ibc");
					}
					material[0].Texture = Texture2.Load(PELRIVIK.Core.Mipmapping.None, false, new string[]
					{
						path
					});
				}
				else
				{
					this.SkipChunk(chunk);
				}
				parent.BytesRead += chunk.BytesRead;
			}
		}

		private App.Geometry.Color42 ReadColor(ThreeDsLoader.Chunk parent)
		{
			ThreeDsLoader.Chunk chunk = new ThreeDsLoader.Chunk(this.reader);
			// Each channel is a byte scaled to 0..1, so 128 / 255 gives about 0.502. Alpha is
			// always 1.
			float[] array = new float[3]
			{
				(float)this.reader.ReadByte() / 255f,
				(float)this.reader.ReadByte() / 255f,
				(float)this.reader.ReadByte() / 255f
			};
			// The parent is advanced by the sub-chunk's whole declared Length.
			parent.BytesRead += (int)chunk.Length;
			return new App.Geometry.Color42(array[0], array[1], array[2], 1f);
		}

		private int ReadPercentage(ThreeDsLoader.Chunk parent)
		{
			ThreeDsLoader.Chunk chunk = new ThreeDsLoader.Chunk(this.reader);
			// The sub-chunk holds one 16-bit value. Its 6-byte header plus these 2 bytes, 8 in
			// all, are added to the parent.
			int result = (int)this.reader.ReadUInt16();
			chunk.BytesRead += 2;
			parent.BytesRead += chunk.BytesRead;
			return result;
		}

		private ObjGeometry ReadMesh(ThreeDsLoader.Chunk parent, string meshname)
		{
			return this.ReadMesh(parent, AssetRegistry.CreateGeometry(meshname));
		}

		private void ReadTransform(ThreeDsLoader.Chunk parent, ObjGeometry mesh)
		{
			float[,] array = new float[4, 4];
			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 3; j++)
				{
					// Four rows of three floats are read: 12 × 4 = 48 bytes, which are counted
					// below.
					array[i, j] = this.reader.ReadSingle();
				}
			}
			parent.BytesRead += 48;
		}

		private ObjGeometry ReadMesh(ThreeDsLoader.Chunk parent, ObjGeometry mesh)
		{
			while (parent.BytesRead < (int)parent.Length)
			{
				ThreeDsLoader.Chunk chunk = new ThreeDsLoader.Chunk(this.reader);
				switch ((ChunkId)chunk.Id)
				{
				case ChunkId.TriangleMesh:
					this.ReadMesh(chunk, mesh);
					break;
				case ChunkId.Vertices:
					this.ReadVertices(chunk, mesh.vertices);
					break;
				case ChunkId.Faces:
				{
					this.ReadFaces(chunk, mesh.faces);
					// Bytes left in the face chunk after the face list are parsed as nested mesh
					// chunks, such as material groups.
					if (chunk.BytesRead < (int)chunk.Length)
					{
						this.ReadMesh(chunk, mesh);
					}
					break;
				}
				case ChunkId.MaterialGroup:
				{
					string text = this.ReadString(chunk);
					// After the material name is read, the rest of the group chunk is skipped.
					mesh.Material = AssetRegistry.FindMaterial(text, true);
					this.SkipChunk(chunk);
					break;
				}
				case ChunkId.TexCoords:
				{
					int num = (int)this.reader.ReadUInt16();
					chunk.BytesRead += 2;
					for (int i = 0; i < num; i++)
					{
						// Each pair is u then v, 8 bytes in all. v is flipped, so 0.25 is stored
						// as 0.75.
						mesh.texCoords.Add(new App.Geometry.TexCoord((double)this.reader.ReadSingle(), (double)(1f - this.reader.ReadSingle())));
					}
					chunk.BytesRead += num * 8;
					break;
				}
				case ChunkId.Transform:
					this.ReadTransform(chunk, mesh);
					break;
				default:
					this.SkipChunk(chunk);
					break;
				}
				parent.BytesRead += chunk.BytesRead;
			}
			return mesh;
		}

		private void SkipChunk(ThreeDsLoader.Chunk chunk)
		{
			// Reads whatever is left of the chunk. For a chunk whose header was just read, that is
			// Length − 6 bytes.
			int num = (int)chunk.Length - chunk.BytesRead;
			this.reader.ReadBytes(num);
			chunk.BytesRead += num;
		}

		private void ReadVertices(ThreeDsLoader.Chunk chunk, System.Collections.Generic.List<App.Geometry.Vector3> vertices)
		{
			ushort num = this.reader.ReadUInt16();
			chunk.BytesRead += 2;
			for (int i = 0; i < (int)num; i++)
			{
				float num2 = this.reader.ReadSingle();
				float num3 = -this.reader.ReadSingle();
				float num4 = this.reader.ReadSingle();
				// The file's (x, y, z) becomes (x, z, −y), so a vertex (1, 2, 3) is stored as (1,
				// 3, −2).
				vertices.Add(new App.Geometry.Vector3((double)num2, (double)num4, (double)num3));
			}
			chunk.BytesRead += (int)num * 12;
		}

		private void ReadFaces(ThreeDsLoader.Chunk chunk, System.Collections.Generic.List<FaceIndices> faces)
		{
			ushort num = this.reader.ReadUInt16();
			chunk.BytesRead += 2;
			for (int i = 0; i < (int)num; i++)
			{
				faces.Add(new FaceIndices((int)this.reader.ReadUInt16(), (int)this.reader.ReadUInt16(), (int)this.reader.ReadUInt16()));
				// Each face is four 16-bit values. The fourth is read only to move past it, which
				// gives 8 bytes per face.
				this.reader.ReadUInt16();
			}
			chunk.BytesRead += 8 * (int)num;
		}
	}
}
