/*
 * Wraps a texture with a target size in pixels (factor) and an offset, and derives the draw scale
 * and origin from them. Setting Texture, Factor or Offset recomputes both. Setting Scale or Origin
 * directly lasts only until the next recomputation.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Utility
{
	public class CompactTexture
	{
		protected Texture2D tex;
		protected Vector2 ori;
		protected Vector2 sca;
		protected Vector2 dim;
		protected Vector2 factor;
		protected Vector2 offset;

		public Texture2D Texture
		{
			get
			{
				return tex;
			}
			set
			{
				tex = value;
				Resolve();
			}
		}

		public Vector2 Origin
		{
			get
			{
				return ori;
			}
			set
			{
				ori = value;
			}
		}

		public Vector2 Scale
		{
			get
			{
				return sca;
			}
			set
			{
				sca = value;
			}
		}

		public Vector2 Factor
		{
			get
			{
				return factor;
			}
			set
			{
				factor = value;
				Resolve();
			}
		}

		public Vector2 Offset
		{
			get
			{
				return offset;
			}
			set
			{
				offset = value;
				Resolve();
			}
		}

		public int Width
		{
			get
			{
				return tex.Width;
			}
		}

		public int Height
		{
			get
			{
				return tex.Height;
			}
		}

		/// <summary>
		/// Uses the texture's own size as the factor, which gives a scale of 1.
		/// </summary>
		public CompactTexture(Texture2D tex)
			: this(tex, new Vector2(tex.Width, tex.Height), Vector2.Zero) { }

		public CompactTexture(Texture2D tex, float factor)
			: this(tex, new Vector2(factor, factor), Vector2.Zero) { }

		public CompactTexture(Texture2D tex, float factor, Vector2 offset)
			: this(tex, new Vector2(factor, factor), offset) { }

		public CompactTexture(Texture2D tex, Vector2 factor) : this(tex, factor, Vector2.Zero) { }

		public CompactTexture(Texture2D tex, Vector2 factor, Vector2 offset)
		{
			this.tex = tex;
			this.factor = factor;
			this.offset = offset;
			Resolve();
		}

		protected void Resolve()
		{
			dim = new Vector2(tex.Width, tex.Height);
			// For a 64 by 32 texture with factor (128, 128), the scale is (2, 4).
			sca = factor / dim;
			// With a zero offset, the origin is the texture's centre, (32, 16) for a 64 by 32
			// texture. A nonzero offset moves it in proportion to the scale.
			ori = dim * .5f * (Vector2.One + offset * sca * 2);
		}
	}
}
