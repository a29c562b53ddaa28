namespace ThreeDsImport
{
	internal partial class ThreeDsLoader
	{
		/// <summary>
		/// Reads a zero-terminated name from the chunk and counts its bytes, the terminator
		/// included.
		/// </summary>
		private string ReadString(ThreeDsLoader.Chunk chunk)
		{
			System.Text.StringBuilder text = new System.Text.StringBuilder();
			byte value;
			while ((value = this.reader.ReadByte()) != 0)
			{
				text.Append((char)value);
			}
			chunk.BytesRead += text.Length + 1;
			return text.ToString();
		}
	}
}
