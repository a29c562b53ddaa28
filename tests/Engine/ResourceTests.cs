using System;
using System.IO;
using System.Linq;
using App.Geometry;
using Engine.Resources;
using OpenTK.Graphics.OpenGL;
using Xunit;

namespace Melvivio.Tests.Engine
{
  public class ResourceTests
  {
    static byte[] Pixels(Texture2 texture)
    {
      var pixels = new byte[texture.Width * texture.Height * 4];
      texture.ReadPixels(ref pixels);
      return pixels;
    }

    static byte[] Fill(int count, params byte[] pixel)
    {
      return Enumerable.Repeat(pixel, count).SelectMany(p => p).ToArray();
    }

    [Fact]
    public void EmbeddedPngLoadsIntoATextureThatReadsBack()
    {
      using (new GlContext())
      {
        // As MainPanel loads the view cube's face: plain grey 64 x 64, read back as B, G, R, A.
        var texture = Texture2.Load(PELRIVIK.Core.Mipmapping.Linear, false, "embed://Textures/ViewCube.png");
        Assert.Equal(64, texture.Width);
        Assert.Equal(64, texture.Height);
        Assert.Equal(Fill(64 * 64, 200, 200, 200, 255), Pixels(texture));
        Assert.Same(texture, Texture2.Load(PELRIVIK.Core.Mipmapping.Linear, false, "embed://Textures/ViewCube.png"));
      }
    }

    [Fact]
    public void UnknownEmbeddedPathFailsAsTheLoadersSay()
    {
      using (new GlContext())
      {
        var error = Assert.Throws<FileNotFoundException>(() => FontResource.Load("embed://Fonts/Missing.ifz", true));
        Assert.Equal("embed://Fonts/Missing.ifz", error.FileName);

        // A texture reports the missing image on the console and stays empty.
        var console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        Texture2 texture;
        try
        {
          texture = Texture2.Load("embed://Textures/Missing.png");
        }
        finally
        {
          Console.SetOut(console);
        }
        Assert.Contains("Missing texture embed://Textures/Missing.png", log.ToString());
        Assert.Equal(-1, texture.ID);
        Assert.Equal(0, texture.Width);
      }
    }

    [Fact]
    public void SurfaceRendersItsClearColourIntoItsTexture()
    {
      using (new GlContext())
      {
        // The slicer is the surface the program renders; with nothing in it, a render is a clear.
        var surface = new global::Editor.SliceRenderer(64, 48, new Primitives.Shapes.Box(), new Animation.NodeGroup());
        surface.ClearColor = System.Drawing.Color.FromArgb(64, 255, 128, 0);
        surface.Render(new Animation.Panel("Panel", 64, 48, "Test"));

        Assert.Equal(Fill(64 * 48, 0, 128, 255, 64), Pixels(surface.GetRenderTarget()));
        Assert.Equal(0, GL.GetInteger(GetPName.FramebufferBinding));
      }
    }

    [Fact]
    public void MaterialAppliesTheStateItNamesAndRestoresIt()
    {
      using (new GlContext())
      {
        // Translucent, alpha tested, drawn from both sides, neither depth tested nor writing depth.
        var material = new StandardMaterial(new Color42(1f, 0.6f, 0.5f, 0.1f), true, false, false) { Lit = false, DepthAffecting = false };
        material.Apply();
        Assert.False(GL.IsEnabled(EnableCap.DepthTest));
        Assert.False(GL.GetBoolean(GetPName.DepthWritemask));
        Assert.False(GL.IsEnabled(EnableCap.CullFace));
        Assert.True(GL.IsEnabled(EnableCap.AlphaTest));
        Assert.True(GL.IsEnabled(EnableCap.Blend));
        Assert.Equal((int)BlendingFactorSrc.SrcAlpha, GL.GetInteger(GetPName.BlendSrc));
        Assert.Equal((int)BlendingFactorDest.OneMinusSrcAlpha, GL.GetInteger(GetPName.BlendDst));

        material.Restore();
        Assert.True(GL.GetBoolean(GetPName.DepthWritemask));
        Assert.False(GL.IsEnabled(EnableCap.AlphaTest));
        Assert.False(GL.IsEnabled(EnableCap.Blend));

        // The next material sets depth test and culling its own way.
        MaterialBase.DefaultMaterial.Apply();
        Assert.True(GL.IsEnabled(EnableCap.DepthTest));
        Assert.True(GL.IsEnabled(EnableCap.CullFace));
        Assert.False(GL.IsEnabled(EnableCap.Blend));
        MaterialBase.DefaultMaterial.Restore();
      }
    }

    [Fact]
    public void FontGivesACharacterTextureOfTheGlyphsSize()
    {
      using (new GlContext())
      {
        var font = FontResource.Load("embed://Fonts/Sans_Serif_Regular_28.ifz", true);
        var glyph = font[0]['W'];
        var texture = glyph.CreateTexture();

        Assert.Equal(glyph.Width, texture.Width);
        Assert.Equal(glyph.Height, texture.Height);
        // A 28 pixel face: a line a little over 28 high, a W about as wide.
        Assert.InRange(texture.Height, 28, 36);
        Assert.InRange(texture.Width, 20, 30);
        // The character is drawn white on transparent.
        var pixels = Pixels(texture);
        var texels = Enumerable.Range(0, texture.Width * texture.Height).Select(i => BitConverter.ToUInt32(pixels, i * 4)).ToList();
        Assert.Contains(0xFFFFFFFFu, texels);
        Assert.Contains(texels, texel => texel >> 24 == 0);
        font.Dispose();
      }
    }
  }
}
