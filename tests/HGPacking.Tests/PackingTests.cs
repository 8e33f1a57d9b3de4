using System;
using System.IO;
using System.Text;
using EvriVia.HGPacking;
using EvriVia.Tests;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

public class PackingTests
{
	static string Local(string szPath)
	{
		// Paths are resolved under the test output directory, and the parent directory is created
		// first.
		string szFull = Path.Combine(AppContext.BaseDirectory, szPath);
		Directory.CreateDirectory(Path.GetDirectoryName(szFull));
		return szFull;
	}

	/// <summary>A 1x1 Texture2D .xnb, uncompressed.</summary>
	static byte[] TextureXnb(Color c)
	{
		var ms = new MemoryStream();
		var w = new BinaryWriter(ms);
		w.Write("XNBd".ToCharArray()); w.Write((byte)5); w.Write((byte)0); w.Write(0);
		w.Write((byte)1); w.Write("Microsoft.Xna.Framework.Content.Texture2DReader, Microsoft.Xna.Framework.Graphics, Version=4.0.0.0, Culture=neutral, PublicKeyToken=842cf8be1de50553");
		w.Write(0); w.Write((byte)0); w.Write((byte)1);
		w.Write(0); w.Write(1); w.Write(1); w.Write(1); w.Write(4); w.Write(c.PackedValue);
		byte[] b = ms.ToArray();
		// Patches the size field at offset 6 (four magic characters plus two bytes) once the total
		// length is known.
		BitConverter.GetBytes(b.Length).CopyTo(b, 6);
		return b;
	}

	/// <summary>The mirror of CustomContentManagerBase.DecodeSection: encodes a section the way the pack tool does.</summary>
	static void Encode(byte[] b, int iStart, int iLength)
	{
		uint key = 0xF39874F6;
		// Only whole 4-byte words are encoded, so up to 3 trailing bytes stay as they are.
		for (int i = iStart; i <= iStart + iLength - 4; i += 4)
		{
			// Each word is read big-endian.
			uint plain = (uint)(b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]);
			uint enc = plain ^ key;
			b[i] = (byte)(enc >> 24); b[i + 1] = (byte)(enc >> 16); b[i + 2] = (byte)(enc >> 8); b[i + 3] = (byte)enc;
			// The next key comes from this word's plain value, so a section can only be decoded
			// from its start.
			key = plain ^ 0x80808080;
		}
	}

	static readonly byte[] s_bText = Encoding.UTF8.GetBytes("first line\nsecond\n"); // 18 bytes: 2 left unencoded

	/// <summary>packtest/map.bin and packtest/data.wad: gfx\hero (.xnb), Data\Tex\A.txt, and loose\thing left out of the pack.</summary>
	static void WritePack()
	{
		byte[] bXnb = TextureXnb(Color.Orange);
		byte[] bWad = new byte[bXnb.Length + s_bText.Length];
		bXnb.CopyTo(bWad, 0);
		s_bText.CopyTo(bWad, bXnb.Length);
		Encode(bWad, 0, bXnb.Length);
		// Each section is encoded on its own because the key restarts at each section's start.
		Encode(bWad, bXnb.Length, s_bText.Length);
		File.WriteAllBytes(Local("packtest/data.wad"), bWad);

		var ms = new MemoryStream();
		var w = new BinaryWriter(ms);
		w.Write(3);
		w.Write("gfx\\hero"); w.Write(0); w.Write(bXnb.Length);
		w.Write("Data\\Tex\\A.txt"); w.Write(bXnb.Length); w.Write(s_bText.Length);
		// An offset of -1 marks an entry kept out of the pack; FileOpen reads it from
		// loose/thing.xnb on disk.
		w.Write("loose\\thing"); w.Write(-1); w.Write(0);
		byte[] bMap = ms.ToArray();
		Encode(bMap, 0, bMap.Length);
		File.WriteAllBytes(Local("packtest/map.bin"), bMap);
		File.WriteAllText(Local("packtest/loose/thing.xnb"), "on disk");
	}

	[Fact]
	public void NoPakReadsRawFilesAndXml()
	{
		File.WriteAllText(Local("nopak/a.txt"), "one\ntwo\n");
		File.WriteAllText(Local("nopak/b.xml"), "<Root><Item>x</Item></Root>");
		var content = new CustomContentManagerNoPak(new GameServiceContainer());
		Assert.Equal(new[] { "one", "two" }, content.ReadAllLinesFromFile("nopak/a.txt"));
		Assert.Equal("x", (string)content.LoadXElementFromXMLFile("nopak/b.xml").Element("Item"));
		Assert.True(content.FileExists("nopak/a.txt"));
		Assert.False(content.FileExists("nopak/none.txt"));
	}

	[Fact]
	public void PackedMapLooksUpNormalisedNames()
	{
		WritePack();
		var content = new CustomContentManagerPacked(new GameServiceContainer(), "packtest/map.bin");
		// Lookups ignore case, slash direction and the ".xnb" extension.
		Assert.True(content.FileExists("GFX/Hero.XNB"));
		Assert.True(content.FileExists("data/tex/a.txt"));
		Assert.True(content.FileExists("Loose\\Thing"));
		Assert.False(content.FileExists("gfx/villain"));
	}

	[Theory, InlineData(false), InlineData(true)]
	public void PackedManagersReadRawFilesAndXnbFromThePack(bool bMemory)
	{
		WritePack();
		GraphicsHost.Run(d =>
		{
			IServiceProvider services = GraphicsHost.Instance.Game.Services;
			CustomContentManagerPacked content = bMemory
				? new CustomContentManagerMemStream(services, "packtest/map.bin", "packtest/data.wad")
				: new CustomContentManagerDiskStream(services, "packtest/map.bin", "packtest/data.wad");
			// Loose files are read from disk under this root.
			content.RootDirectory = "packtest";

			Assert.Equal(new[] { "first line", "second" }, content.ReadAllLinesFromFile("Data/Tex/A.txt"));
			Texture2D tex = content.Load<Texture2D>("Gfx/Hero");
			var px = new Color[1];
			tex.GetData(px);
			Assert.Equal(Color.Orange, px[0]);
			using (var reader = new StreamReader(content.FileOpen("Loose/Thing")))
				Assert.Equal("on disk", reader.ReadToEnd());
			// An unknown name throws KeyNotFoundException.
			Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => content.FileOpen("gfx/villain"));
		});
	}
}
