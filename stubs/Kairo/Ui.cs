// Stand-in for the engine framework's renderer (kairo.unity.ui). It is not rebuilt: Graphics
// records what is drawn (strings, sprite frames, rectangles and lines, each at its position after
// the origin) and nothing more; ResourceManager loads a placeholder file as blank sprites (frame
// counts and sizes only); TextLayout lays out nothing and records its text as drawn.
using System.Collections.Generic;
using System.Text;
using kairo.unity.util;

namespace kairo.unity.ui
{
	public class Graphics
	{
		private readonly List<string> drawn_ = new List<string>();
		private int originX_;
		private int originY_;
		private int color_;

		public static int GetColorOfRGB(int r, int g, int b)
		{
			return (r << 16) | (g << 8) | b;
		}

		/// <summary>
		/// Every item drawn so far, in order: "text", "sprite", "fill", "rect" or "line", then its
		/// position and what it shows.
		/// </summary>
		public List<string> GetDrawn()
		{
			return drawn_;
		}

		public void SetColor(int color)
		{
			color_ = color;
		}

		public void SetColor(int r, int g, int b)
		{
			color_ = GetColorOfRGB(r, g, b);
		}

		public void SetOrigin(int x, int y)
		{
			originX_ = x;
			originY_ = y;
		}

		public int GetOriginX()
		{
			return originX_;
		}

		public int GetOriginY()
		{
			return originY_;
		}

		public void SetRenderMode(int mode, int alpha, int beta)
		{
		}

		public void ClipRect(int x, int y, int width, int height, bool push)
		{
		}

		public void PopClip()
		{
		}

		public void SetClip(float x, float y, float width, float height)
		{
		}

		public void ClearClip()
		{
		}

		public void PushFont(int size)
		{
		}

		public void PopFont()
		{
		}

		public void DrawString(string text, float x, float y)
		{
			Record("text", x, y, text);
		}

		public void DrawString(string text, float x, float y, int anchor)
		{
			Record("text", x, y, text);
		}

		public void DrawString(string font, string text, float x, float y)
		{
			Record("text", x, y, text);
		}

		public void DrawString(string font, string text, float x, float y, int anchor)
		{
			Record("text", x, y, text);
		}

		public void DrawStringBold(string text, float x, float y, int color, int anchor)
		{
			Record("text", x, y, text);
		}

		public void DrawLine(float x1, float y1, float x2, float y2, float width)
		{
			Record("line", x1, y1, "to " + (int)(x2 + originX_) + "," + (int)(y2 + originY_) + " " + Color());
		}

		public void DrawRect(float x, float y, float width, float height)
		{
			Record("rect", x, y, (int)width + "x" + (int)height + " " + Color());
		}

		public void FillRect(float x, float y, float width, float height)
		{
			Record("fill", x, y, (int)width + "x" + (int)height + " " + Color());
		}

		internal void DrawSprite(string image, int index, int frame, float x, float y)
		{
			Record("sprite", x, y, image + "/" + index + ":" + frame);
		}

		private string Color()
		{
			return "#" + color_.ToString("x6");
		}

		private void Record(string kind, float x, float y, string what)
		{
			drawn_.Add(kind + " " + (int)(x + originX_) + "," + (int)(y + originY_) + " " + what);
		}
	}

	public class TextLayout
	{
		private string text_;

		public static void Draw(Graphics g, string text, float x, float y, float width, float height, int color, int lineSpace, int anchor)
		{
			g.DrawString(text, x, y);
		}

		public static void Draw(Graphics g, string text, float x, float y, int color, int anchor)
		{
			g.DrawString(text, x, y);
		}

		public static void Draw(string font, Graphics g, string text, float x, float y, int color, int anchor)
		{
			g.DrawString(text, x, y);
		}

		public void SetSize(float width, float height)
		{
		}

		public void SetColor(int color)
		{
		}

		public void SetAnchor(int anchor)
		{
		}

		public void SetLineSpace(int space)
		{
		}

		public void SetText(string text)
		{
			text_ = text;
		}

		public void Flush()
		{
		}

		public void Draw(Graphics g, float x, float y)
		{
			g.DrawString(text_, x, y);
		}
	}

	/// <summary>
	/// One blank sprite of a resource: its frame count and size, and the frame it is on.
	/// </summary>
	public class Sprite
	{
		private readonly int index_;
		private readonly int frames_;
		private readonly int width_;
		private readonly int height_;
		private int frame_;

		internal Sprite(int index, int frames, int width, int height)
		{
			index_ = index;
			frames_ = frames;
			width_ = width;
			height_ = height;
		}

		public void DrawFrame(Graphics g, float x, float y, string img, int frame, int flags)
		{
			g.DrawSprite(img, index_, frame, x, y);
		}

		public void Draw(Graphics g, float x, float y, string img, int flags)
		{
			DrawFrame(g, x, y, img, frame_, flags);
		}

		public int GetMaxFrame()
		{
			return frames_;
		}

		public void Frame()
		{
			frame_ = (frame_ + 1) % frames_;
		}

		/// <summary>
		/// A frame's part: index 4 is its width and 5 its height.
		/// </summary>
		public int[] GetSprite(int frame, int part)
		{
			return new int[] { 0, 0, 0, 0, width_, height_ };
		}
	}

	/// <summary>
	/// A placeholder resource file is text: lines starting with '#' are comments, the first other
	/// line is the image's name, and each line after it is one sprite: "frames width height".
	/// </summary>
	public class ResourceManager
	{
		public Sprite[] seb;
		public string img;

		public ResourceManager(object a, object b, object c, object d, object e, object f, object h)
		{
		}

		public ResourceManager SetRecordNameBits(int bits)
		{
			return this;
		}

		public void Load(byte[] data, int kind)
		{
			List<Sprite> sprites = new List<Sprite>();
			foreach (string line in Encoding.UTF8.GetString(data).Split('\n'))
			{
				string text = line.Trim();
				if ((text.Length == 0) || text.StartsWith("#"))
				{
					continue;
				}
				if (img == null)
				{
					img = text;
					continue;
				}
				string[] values = StringUtil.Split(text, " ");
				sprites.Add(new Sprite(sprites.Count, int.Parse(values[0]), int.Parse(values[1]), int.Parse(values[2])));
			}
			seb = sprites.ToArray();
		}

		public void Dispose()
		{
			seb = null;
			img = null;
		}

		public void DrawSeb(Graphics g, float x, float y, int index)
		{
			seb[index].Draw(g, x, y, img, -1);
		}
	}
}
