/*
 * Wraps the FreeType C library to open a font face, choose its size and charmap, load glyphs and
 * read their bitmaps, advances and kerning. One library handle is created lazily on first use and
 * shared by all faces, guarded by one lock that also covers face disposal. Native records are
 * mirrored as private sequential structs whose field order must match the C layout up to the last
 * field read. The public types copy out only the fields callers use. Glyph data is read from
 * native memory on each access rather than cached.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace IxlaRel.OpenGL.Res
{
	/// <summary>
	/// The parts of the FreeType library that FNFont uses (P/Invoke over libfreetype.so.6). C
	/// long (FT_Long, FT_Pos, FT_Fixed) is marshalled as IntPtr, the size of long on Linux.
	/// </summary>
	public static class FreeType
	{
		private const string Lib = "libfreetype.so.6";

		/// <summary>
		/// Zero until Library first initialises it; from then on every face is created from this
		/// one handle.
		/// </summary>
		private static IntPtr library;
		private static readonly object libraryLock = new object();

		// ---------- public types ----------

		public enum FTEncoding : uint
		{
			UNICODE = 0x756E6963,	// 'unic'
		}

		[Flags]
		public enum FTLoad : int
		{
			DEFAULT = 0x0,
			NO_HINTING = 0x2,
			RENDER = 0x4,
			NO_AUTOHINT = 0x8000,
			FORCE_AUTOHINT = 0x20,
			TARGET_LCD = 0x30000,	// FT_LOAD_TARGET_(FT_RENDER_MODE_LCD)
		}

		public enum FTKerningMode : uint
		{
			UNFITTED = 1,
		}

		public enum FTLcdFilter : int
		{
			LIGHT = 2,
		}

		public struct FTVector
		{
			public long x;
			public long y;
		}

		public struct FTBitmap
		{
			public uint rows;
			public uint width;
			public int pitch;
			public IntPtr buffer;
		}

		/// <summary>
		/// The face's glyph slot; each field is read from the slot when asked, so it shows the
		/// last glyph loaded.
		/// </summary>
		public class FTGlyphSlot
		{
			private IntPtr slot;

			internal FTGlyphSlot(IntPtr slot)
			{
				this.slot = slot;
			}

			private FT_GlyphSlotRec Rec
			{
				// Each read marshals the whole native record again, so successive property reads
				// can see different glyphs if a load happens between them.
				get { return (FT_GlyphSlotRec)Marshal.PtrToStructure(slot, typeof(FT_GlyphSlotRec)); }
			}

			public FTBitmap bitmap
			{
				// Copies rows, width, pitch and buffer only; buffer points into FreeType's memory
				// for the slot and is rewritten by the next glyph load.
				get { var b = Rec.bitmap; return new FTBitmap { rows = b.rows, width = b.width, pitch = b.pitch, buffer = b.buffer }; }
			}

			public int bitmap_left
			{
				get { return Rec.bitmap_left; }
			}

			public int bitmap_top
			{
				get { return Rec.bitmap_top; }
			}

			public FTVector advance
			{
				// Advance is in 26.6 fixed point for scaled glyphs, so x = 640 means 10 pixels;
				// the native value comes through IntPtr and is converted to long.
				get { var a = Rec.advance; return new FTVector { x = (long)a.x, y = (long)a.y }; }
			}
		}

		public class Face : IDisposable
		{
			private IntPtr face;

			public Face(string path)
			{
				// Checked first so a missing file gives FileNotFoundException rather than a
				// FreeType error code.
				if (!File.Exists(path))
					throw new FileNotFoundException("Font file not found", path);
				int error = FT_New_Face(Library, path, IntPtr.Zero, out face);
				if (error != 0)
					throw new InvalidOperationException("FreeType error " + error + " opening " + path);
			}

			~Face()
			{
				Dispose(false);
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			protected virtual void Dispose(bool disposing)
			{
				// A second Dispose finds face zeroed and does nothing, so Dispose and the
				// finalizer don't both release it.
				if (face != IntPtr.Zero)
				{
					lock (libraryLock)
						FT_Done_Face(face);
					face = IntPtr.Zero;
				}
			}

			public void SelectCharmap(FTEncoding encoding)
			{
				FT_Select_Charmap(face, encoding);
			}

			public void SetPixelSize(uint width, uint height)
			{
				FT_Set_Pixel_Sizes(face, width, height);
			}

			public uint GetCharIndex(char c)
			{
				// The char is widened to the C unsigned long charcode; FreeType returns 0 for a
				// character the face lacks.
				return FT_Get_Char_Index(face, (UIntPtr)c);
			}

			public void LoadGlyph(uint index, FTLoad flags)
			{
				FT_Load_Glyph(face, index, flags);
			}

			public FTGlyphSlot Glyph
			{
				// Reads the face record fresh to fetch the glyph slot pointer and wraps it in a
				// new FTGlyphSlot each call.
				get { return new FTGlyphSlot(((FT_FaceRec)Marshal.PtrToStructure(face, typeof(FT_FaceRec))).glyph); }
			}

			public void GetKerning(uint left, uint right, FTKerningMode mode, out FTVector kerning)
			{
				FT_Vector v;
				// Any FreeType error yields a zero kerning vector instead of an exception.
				if (FT_Get_Kerning(face, left, right, mode, out v) != 0)
					v = new FT_Vector();
				kerning = new FTVector { x = (long)v.x, y = (long)v.y };
			}
		}

		public static void SetLcdFilter(FTLcdFilter filter)
		{
			FT_Library_SetLcdFilter(Library, filter);
		}

		private static IntPtr Library
		{
			get
			{
				lock (libraryLock)
				{
					if (library == IntPtr.Zero)
					{
						// Created under the lock; a failure leaves library zero, so the next
						// access tries again.
						int error = FT_Init_FreeType(out library);
						if (error != 0)
							throw new InvalidOperationException("FreeType error " + error + " initialising the library");
					}
					return library;
				}
			}
		}

		// ---------- native layouts (freetype.h) ----------

		[StructLayout(LayoutKind.Sequential)]
		private struct FT_Vector
		{
			/// <summary>
			/// IntPtr matches C long on both 32- and 64-bit Linux, which a fixed-size long would
			/// not.
			/// </summary>
			public IntPtr x, y;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct FT_Bitmap
		{
			public uint rows;
			public uint width;
			public int pitch;
			public IntPtr buffer;
			public ushort num_grays;
			public byte pixel_mode;
			public byte palette_mode;
			public IntPtr palette;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct FT_FaceRec
		{
			public IntPtr num_faces, face_index, face_flags, style_flags, num_glyphs;
			public IntPtr family_name, style_name;
			public int num_fixed_sizes;
			public IntPtr available_sizes;
			public int num_charmaps;
			public IntPtr charmaps;
			public IntPtr generic_data, generic_finalizer;
			public IntPtr bbox_xMin, bbox_yMin, bbox_xMax, bbox_yMax;
			public ushort units_per_EM;
			public short ascender, descender, height;
			public short max_advance_width, max_advance_height;
			public short underline_position, underline_thickness;
			/// <summary>
			/// Only glyph is read from this record, so the fields before it exist to place it at
			/// the right offset.
			/// </summary>
			public IntPtr glyph;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct FT_GlyphSlotRec
		{
			public IntPtr library, face, next;
			public uint glyph_index;
			public IntPtr generic_data, generic_finalizer;
			public IntPtr metrics_width, metrics_height;
			public IntPtr metrics_horiBearingX, metrics_horiBearingY, metrics_horiAdvance;
			public IntPtr metrics_vertBearingX, metrics_vertBearingY, metrics_vertAdvance;
			public IntPtr linearHoriAdvance, linearVertAdvance;
			public FT_Vector advance;
			public uint format;
			public FT_Bitmap bitmap;
			public int bitmap_left;
			public int bitmap_top;
		}

		[DllImport(Lib)]
		private static extern int FT_Init_FreeType(out IntPtr library);

		[DllImport(Lib)]
		private static extern int FT_New_Face(IntPtr library, string path, IntPtr faceIndex, out IntPtr face);

		[DllImport(Lib)]
		private static extern int FT_Done_Face(IntPtr face);

		[DllImport(Lib)]
		private static extern int FT_Select_Charmap(IntPtr face, FTEncoding encoding);

		[DllImport(Lib)]
		private static extern int FT_Set_Pixel_Sizes(IntPtr face, uint width, uint height);

		[DllImport(Lib)]
		private static extern uint FT_Get_Char_Index(IntPtr face, UIntPtr charcode);

		[DllImport(Lib)]
		private static extern int FT_Load_Glyph(IntPtr face, uint glyphIndex, FTLoad loadFlags);

		[DllImport(Lib)]
		private static extern int FT_Get_Kerning(IntPtr face, uint leftGlyph, uint rightGlyph, FTKerningMode kernMode, out FT_Vector kerning);

		[DllImport(Lib)]
		private static extern int FT_Library_SetLcdFilter(IntPtr library, FTLcdFilter filter);
	}
}
