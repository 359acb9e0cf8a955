// Stand-in for the game's server and the Facebook Graph API: writes the all-white RGB PNG served
// as a profile picture.
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Pop.Server
{
	internal static class BlankPng
	{
		public static byte[] Create(int width, int height)
		{
			// Each row is the filter byte 0 (none) followed by width white RGB pixels.
			int rowLength = 1 + width * 3;
			byte[] raw = new byte[rowLength * height];
			for (int i = 0; i < raw.Length; i++)
			{
				raw[i] = i % rowLength == 0 ? (byte)0 : (byte)0xFF;
			}
			MemoryStream compressed = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
			{
				zlib.Write(raw, 0, raw.Length);
			}

			byte[] header = new byte[13];
			WriteInt(header, 0, width);
			WriteInt(header, 4, height);
			header[8] = 8; // bit depth
			header[9] = 2; // colour type: RGB
			// compression, filter and interlace methods are all 0

			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", compressed.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void WriteChunk(Stream stream, string type, byte[] data)
		{
			byte[] typeAndData = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type, 0, 4, typeAndData, 0);
			data.CopyTo(typeAndData, 4);
			byte[] number = new byte[4];
			WriteInt(number, 0, data.Length);
			stream.Write(number, 0, 4);
			stream.Write(typeAndData, 0, typeAndData.Length);
			WriteInt(number, 0, (int)Crc32(typeAndData));
			stream.Write(number, 0, 4);
		}

		private static void WriteInt(byte[] buffer, int offset, int value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		private static uint Crc32(byte[] bytes)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in bytes)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
				}
			}
			return ~crc;
		}
	}
}
