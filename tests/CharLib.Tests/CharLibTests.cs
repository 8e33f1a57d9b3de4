using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CharLib;
using EvriVia.HGPacking;
using EvriVia.Tests;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

public class CharLibTests
{
	/// <summary>The start's placeholder sheets (Content/Hts1.xnb ..., data/tex/chara/Hts1.txt ...), through NoPak.</summary>
	static CustomContentManagerNoPak LoadSheets()
	{
		// GraphicsHost.Run is used because the sheets are loaded with the host game's services,
		// and the device must exist for textures.
		return GraphicsHost.Run(d =>
		{
			var content = new CustomContentManagerNoPak(GraphicsHost.Instance.Game.Services) { RootDirectory = "Content" };
			CharTextures.LoadTextures(content, CHARDATA.szPartNames);
			return content;
		});
	}

	static Part NewPart(int idx, float x, float y)
	{
		return new Part { idx = idx, location = new Vector2(x, y) };
	}

	[Fact]
	public void CharacterWritesAndLoadsBack()
	{
		// Only the side effect is needed. The static CharTextures sheets must be loaded before the
		// head-based feature frames below can be decided.
		LoadSheets();
		var c = new CharDef { Name = "Rt" };
		c.SheetIndices[(int)PartType.Legs] = 7;
		Animation a = c.GetAnimation(3);
		a.name = "run";
		a.GetKeyFrame(5).frameRef = 9;
		a.GetKeyFrame(5).duration = 7;
		// Only script slot 1 is set, so slot 0 must come back null.
		a.GetKeyFrame(5).SetScript(1, "blink;0.1");
		c.GetFrame(9).m_szName = "pose";
		Part torso = NewPart(64, 1.5f, -2f);
		torso.rotation = 0.25f; torso.scaling = new Vector2(1, 2); torso.flip = 1;
		c.GetFrame(9).SetPart(4, torso);
		// A feature frame: its head and an eye, stored relative to the head.
		c.GetFrame(10).m_szName = "face";
		Part head = NewPart(0, 10, 20);
		head.scaling = new Vector2(2, 2);
		c.GetFrame(10).SetPart(0, head);
		c.GetFrame(10).SetPart(1, NewPart(CHARDATA.iFeatureIDStartsEditor[(int)FeatureType.Eye], 30, 24));
		string szPath = Path.Combine(Path.GetTempPath(), "charlib-roundtrip.chr");
		c.Write(szPath);

		using (var reader = new BinaryReader(File.OpenRead(szPath)))
		{
			// The file starts with the version int, then the name as a BinaryWriter
			// length-prefixed string.
			Assert.Equal(CHARDATA.iFileVersion, reader.ReadInt32());
			Assert.Equal("Rt", reader.ReadString());
		}
		var l = new CharDef();
		Assert.True(l.LoadUsingFileOpen(szPath));
		Assert.Equal(7, l.SheetIndices[(int)PartType.Legs]);
		// Only animation 3 was named. Untouched slots such as 0 load as invalid and are not
		// listed.
		Assert.Equal(new[] { "run" }, l.ValidAnimationNames);
		Assert.False(l.GetAnimation(0).IsValid);
		Assert.Equal(1, l.GetAnimation(3).NumValidKeyframes());
		KeyFrame kf = l.GetAnimation(3).GetKeyFrame(5);
		Assert.Equal((9, 7, "blink;0.1", (string)null), (kf.frameRef, kf.duration, kf.GetScript(1), kf.GetScript(0)));
		Part p = l.GetFrame(9).GetPart(4);
		Assert.Equal("pose", l.GetFrame(9).m_szName);
		// PartType is never set on the part; it comes back derived from idx.
		Assert.Equal((64, PartType.Torso, new Vector2(1.5f, -2f), 0.25f, new Vector2(1, 2), 1), (p.idx, p.PartType, p.location, p.rotation, p.scaling, p.flip));
		// Frame 9's head slot is empty, so only frame 10 yields a feature frame. It holds one
		// PartArray per FeatureType, empty where the frame has no such feature.
		PartArray[] features = l.FeatureFrames.Single().PartArrays;
		Assert.Equal((int)FeatureType.MAX, features.Length);
		Assert.Empty(features[(int)FeatureType.Brow].Parts);
		Part eye = features[(int)FeatureType.Eye].Parts.Single();
		// Eye (30,24) minus head (10,20) is (20,4). Dividing by the head's scale of 2 gives
		// (10,2), and its scale of 1 becomes 0.5.
		Assert.Equal((new Vector2(10, 2), new Vector2(0.5f, 0.5f)), (eye.location, eye.scaling));

		// A head past the head sheet's sprites has no feature frame: the character is saved whole, without features.
		c.GetFrame(11).m_szName = "other head";
		// GetNumValidSprites is one past the last valid head sprite.
		c.GetFrame(11).SetPart(0, NewPart(CharTextures.SpriteSheetSets[(int)PartType.Head].GetNumValidSprites(0), 0, 0));
		c.Write(szPath);
		l = new CharDef();
		Assert.True(l.LoadUsingFileOpen(szPath));
		Assert.Equal(("pose", "other head"), (l.GetFrame(9).m_szName, l.GetFrame(11).m_szName));
		Assert.Empty(l.FeatureFrames);

		// A slot index outside the character is refused.
		var ms = new MemoryStream();
		var w = new BinaryWriter(ms);
		// The version is followed by the name, five zero ints, a 1, and finally iNumAnimations,
		// the first index outside the animation array.
		w.Write(5); w.Write("Bad"); for (int i = 0; i < 5; i++) w.Write(0);
		w.Write(1); w.Write(CHARDATA.iNumAnimations);
		File.WriteAllBytes(szPath, ms.ToArray());
		// Loading must fail with InvalidDataException, not an out-of-range index.
		Assert.Throws<InvalidDataException>(() => new CharDef().LoadUsingFileOpen(szPath));
	}

	[Fact]
	public void EditingFramesAndAnimationsKeepsKeyFrameReferences()
	{
		var c = new CharDef();
		for (int i = 0; i < 3; i++) c.GetFrame(i).m_szName = "f" + i;
		Animation a = c.GetAnimation(0);
		a.name = "a";
		int[] iRefs = { 0, 1, 2, 1 };
		for (int i = 0; i < iRefs.Length; i++) a.GetKeyFrame(i).frameRef = iRefs[i];
		Func<int[]> refs = () => a.getKeyFrameArray().Take(4).Select(k => k.frameRef).ToArray();

		// Frames at 1 and above move up one slot. References to them follow (1→2, 2→3), references
		// to 0 stay, and the new slot has an empty name.
		c.InsertFrame(1);
		Assert.Equal(new[] { 0, 2, 3, 2 }, refs());
		Assert.Equal(new[] { "f0", "", "f1", "f2" }, c.GetFrameArray().Take(4).Select(f => f.m_szName));
		// This deletes the former f1. Its references become -1, and those key frames stop counting
		// as valid (2 of 4 remain). References to the frame above shift down (3→2).
		c.DeleteFrame(2);
		Assert.Equal(new[] { 0, -1, 2, -1 }, refs());
		Assert.Equal(2, a.NumValidKeyframes());
		Assert.False(a.HasFrameReferences(1));
		Assert.Equal("f2", c.GetFrame(2).m_szName);
		// With the last frame slot in use, inserting would push it off: nothing changes.
		c.GetFrame(CHARDATA.iNumFrames - 1).m_szName = "last";
		c.InsertFrame(0);
		Assert.Equal(new[] { 0, -1, 2, -1 }, refs());
		Assert.Equal("f0", c.GetFrame(0).m_szName);

		c.GetAnimation(1).name = "b";
		c.InsertAnimation(0);
		Assert.Equal(new[] { "", "a", "b" }, c.GetAnimationArray().Take(3).Select(x => x.name));
		// "b" at index 2 swaps with "a". Deleting 0 then shifts everything back one and leaves a
		// cleared slot at the end.
		c.MoveUpAnimation(2);
		c.DeleteAnimation(0);
		Assert.Equal(new[] { "b", "a", "" }, c.GetAnimationArray().Take(3).Select(x => x.name));
		Assert.False(c.GetAnimation(CHARDATA.iNumAnimations - 1).IsValid);
	}

	[Fact]
	public void SpriteSheetMapsPartListNamesToCells()
	{
		string szBase = AppContext.BaseDirectory;
		Directory.CreateDirectory(Path.Combine(szBase, "Content/t"));
		Directory.CreateDirectory(Path.Combine(szBase, "data/tex/chara/t"));
		// The set reads Content/t/Hts1.xnb beside data/tex/chara/t/Hts1.txt and .xml, so the
		// placeholder texture is copied under t/.
		File.Copy(Path.Combine(szBase, "Content/Hts1.xnb"), Path.Combine(szBase, "Content/t/Hts1.xnb"), true);
		// Names in line order give the sorted index; the XML places each name on the 2x2 grid.
		File.WriteAllText(Path.Combine(szBase, "data/tex/chara/t/Hts1.txt"), "; parts\n\\B.png\n\n\\A.png NS note\n  \\C.png\n");
		File.WriteAllText(Path.Combine(szBase, "data/tex/chara/t/Hts1.xml"), "<List><Parts>" +
			"<Part><Name>A</Name><CordsInSheetInPixels>128 0 128 128</CordsInSheetInPixels></Part>" +
			"<Part><Name>B</Name><CordsInSheetInPixels>0 128 128 128</CordsInSheetInPixels></Part>" +
			"<Part><Name>C</Name><CordsInSheetInPixels> 128  128 x x</CordsInSheetInPixels></Part></Parts></List>");
		SpriteSheetSet set = GraphicsHost.Run(d => new SpriteSheetSet(
			new CustomContentManagerNoPak(GraphicsHost.Instance.Game.Services) { RootDirectory = "Content" }, "t/Hts", 1, 128, 128));
		// Three sprites: only the named lines count.
		Assert.Equal((2, 3), (set.SpritesPerRow, set.GetNumValidSprites(0)));
		Assert.Equal(new Rectangle(0, 128, 128, 128), set.GetSourceRect(0, 0));
		Assert.Equal(new Rectangle(128, 0, 128, 128), set.GetSourceRect(0, 1));
		// C's extra spaces and unreadable size still give a full 128x128 cell.
		Assert.Equal(new Rectangle(128, 128, 128, 128), set.GetSourceRect(0, 2));
	}

	[Fact]
	public void DrawCharacterLayersPartsAndMirrors()
	{
		CustomContentManagerNoPak content = LoadSheets();
		var c = new CharDef();
		Assert.True(c.Load(content, "Content/chara/placeholder.chr"));
		GraphicsHost.Run(d => c.InitSkinColor());
		var calls = new List<(Texture2D tex, Vector2 pos, Color col, float rot, SpriteEffects fx)>();
		// The delegate records each draw instead of drawing, so the SpriteBatch can be null.
		CharTextures.DrawDelegate record = (sb, tex, pos, src, col, rot, org, scale, fx, depth) => calls.Add((tex, pos, col, rot, fx));
		int iFrame = c.GetAnimation(0).GetKeyFrame(2).frameRef;

		// Facing 1 and selection -1: no slot takes selColor.
		CharTextures.DrawCharacter(null, c, new Vector2(100, 100), 1f, 1, iFrame, true, Color.White, 1f, Color.Red, -1, record, null);
		// Back to front: both legs, torso, head, then both hands.
		PartType[] order = { PartType.Legs, PartType.Legs, PartType.Torso, PartType.Head, PartType.Hand, PartType.Hand };
		Assert.Equal(order.Select(t => CharTextures.SpriteSheetSets[(int)t].GetTexture(0)), calls.Select(x => x.tex));
		// Only the hands are tinted with the skin colour.
		Assert.Equal(new[] { Color.White, Color.White, Color.White, Color.White, c.SkinColor, c.SkinColor }, calls.Select(x => x.col));
		Assert.Equal(SpriteEffects.FlipHorizontally, calls[5].fx); // the flipped hand
		Assert.All(calls.Take(5), x => Assert.Equal(SpriteEffects.None, x.fx));

		// Facing left mirrors positions and rotations about the character; the selected slot (2, the torso) takes selColor.
		var right = calls.ToList();
		calls.Clear();
		CharTextures.DrawCharacter(null, c, new Vector2(100, 100), 1f, 0, iFrame, false, Color.White, 1f, Color.Red, 2, record, null);
		for (int i = 0; i < right.Count; i++)
		{
			// Mirroring about x=100: a part at 130 lands at 70.
			Assert.Equal(200 - right[i].pos.X, calls[i].pos.X, 3);
			Assert.Equal((right[i].pos.Y, -right[i].rot), (calls[i].pos.Y, calls[i].rot));
			Assert.NotEqual(right[i].fx, calls[i].fx);
		}
		Assert.Equal(Color.Red, calls[2].col);
	}

	[Fact]
	public void SkinColorIsTheCommonestOpaqueColourOfTheHeadsLowerHalf()
	{
		LoadSheets();
		var c = new CharDef();
		GraphicsHost.Run(d => c.InitSkinColor());
		// The placeholder head sheet gives this colour.
		Assert.Equal(new Color(236, 196, 156), c.SkinColor);

		Color a = new Color(10, 200, 10), b = new Color(200, 10, 10), top = new Color(1, 2, 3);
		var px = new Color[256 * 256];
		// The upper half is ignored, however many pixels it has.
		for (int i = 0; i < 256 * 128; i++) px[i] = top;
		int n = 256 * 128;
		// Black (40) and translucent b (50) outnumber b (20) but are not chosen; a (10) loses to
		// b. The rest of the lower half is transparent zero.
		foreach (var (col, count) in new[] { (Color.Black, 40), (a, 10), (b, 20), (new Color(b, 200), 50) })
			for (int i = 0; i < count; i++) px[n++] = col;
		GraphicsHost.Run(d =>
		{
			CharTextures.SpriteSheetSets[(int)PartType.Head].GetTexture(0).SetData(px);
			c.InitSkinColor();
		});
		Assert.Equal(b, c.SkinColor);
	}
}
