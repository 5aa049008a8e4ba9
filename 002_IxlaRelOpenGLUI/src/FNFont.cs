/*
 * Loads FreeType font faces from the Windows fonts folder and renders their characters into an
 * image atlas, one glyph at a time. It also measures strings and emits one textured rectangle per
 * character, plus optional underline and strike-through bars. Callers go through the static Load
 * and Unload methods. These lazily start the manager and go through a locked FNFontCache, which
 * shares fonts with matching face, size and style and reference-counts them. Idle fonts are
 * disposed once the cache is over its size or a font has been idle past its maximum age. Pause,
 * Resume and Recontext are passed to every cached font's atlas, and glyphs whose pixels could not
 * be uploaded are re-rendered later by ResetRegions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using IxlaRel.OpenGL.Res;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;


namespace IxlaRel.OpenGL.UI
{
	//============================================================================
	public class FNFont : IDisposable
	{
		public static int DefaultTitleFontSize = FNCanvas.Scale(15);
		public static int DefaultFontSize = FNCanvas.Scale(13);
		public static int DefaultSmallFontSize = FNCanvas.Scale(11);
		public static int DefaultFontAtlasSize = 128;
		/// <summary>
		/// Character code of the fallback glyph: a solid square that takes the place of characters
		/// that have no glyph.
		/// </summary>
		public static char DefaultSpecialChar = (char)0;
		/// <summary>
		/// Measured when a face is first initialized, to find the font's height and its depth below
		/// the baseline.
		/// </summary>
		public static string DefaultFontPreloadCharacters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789abcdefghijklmnopqrstuvwxyz ~!@#$%^&*()_+`-=[]\\{}|;':\",./<>?";

		/// <summary>
		/// For Chinese, Japanese or Korean users, these strings are measured on preload, which also
		/// renders their glyphs into the atlas ahead of use.
		/// </summary>
		public static string ChinesePreloadCharacters = "一人里会没她吗去也有这那不什个来要就我你的是了他么们在说为好吧知道我的和你的想只很都对把啊怎得还过不是";
		public static string JapanesePreloadCharacters = "ように私は彼の彼そのために上のアールとともに彼らあるアット持っているこのからバイホット言葉\tしかし何いくつかのですそれ";
		public static string KoreanPreloadCharacters = "주년오늘내일어제달력초시분정각계할수있다사용하가웃만들보멀리작은좋아름운못생긴려쉬나쁜까이에서반워요안녕침세히무떻게지고마";

		public static string[] DefaultFileNameExtensions = new string[] { ".ttf", ".ttc", ".otf", ".otc" };

		private static FNCanvas canvas = null;
		private static string fontPath = null;
		private static FNFontCache fontCache = new FNFontCache();
		/// <summary>
		/// Maps a face name to the characters measured for a later non-preloaded font of that face.
		/// It starts as DefaultFontPreloadCharacters; the first StringSize call replaces it with
		/// just the tallest and the deepest character.
		/// </summary>
		private static Dictionary<string, string> MinimumPreloadFontsDictionary = new Dictionary<string, string>();

		private FreeType.Face face;
		private FreeType.Face backUpFace;
		private FreeType.Face japaneseBackUpFace;
		private FNFontGlyphDict glyphs;
		private int fontUnderhang;

		/// <summary>
		/// Static, so one flag covers every font; new atlases are created already paused while it
		/// is set.
		/// </summary>
		private static bool paused = false;
		public bool Paused { get { return paused; } }
		public static void Pause()
		{
			paused = true;
			if (fontCache != null)
			{
				fontCache.Pause();
			}
		}
		public static void Resume()
		{
			// A Resume without a matching Pause does nothing.
			if (paused)
			{
				paused = false;
				if (fontCache != null)
				{
					fontCache.Resume();
				}
			}
		}

		/// <summary>
		/// Chooses by FNRes.Loader.Language; any language other than zh, ja or ko gets the Segoe UI
		/// names.
		/// </summary>
		public static string DefaultFontName
		{
			get
			{
				if (FNRes.Loader.Language == "zh") { return DefaultChineseFontName; }
				if (FNRes.Loader.Language == "ja") { return DefaultJapaneseFontName; }
				if (FNRes.Loader.Language == "ko") { return DefaultKoreanFontName; }
				return DefaultNonScriptFontName;
			}
		}
		public static string DefaultBoldFontName
		{
			get
			{
				if (FNRes.Loader.Language == "zh") { return DefaultChineseBoldFontName; }
				if (FNRes.Loader.Language == "ja") { return DefaultJapaneseBoldFontName; }
				if (FNRes.Loader.Language == "ko") { return DefaultKoreanBoldFontName; }
				return DefaultNonScriptBoldFontName;
			}
		}
		public static string DefaultTitleFontName
		{
			get { return DefaultFontName; }
		}
		public static string DefaultTitleBoldFontName
		{
			get { return DefaultBoldFontName; }
		}

		public static string DefaultNonScriptFontName { get { return "segoeui"; } }
		public static string DefaultNonScriptBoldFontName { get { return "segoeuib"; } }
		public static string DefaultChineseFontName { get { return "msyh"; } }
		public static string DefaultChineseBoldFontName { get { return "msyhbd"; } }
		public static string DefaultJapaneseFontName { get { return "yugothm"; } }
		public static string DefaultJapaneseBoldFontName { get { return "yugothb"; } }
		public static string DefaultKoreanFontName { get { return "malgun"; } }
		public static string DefaultKoreanBoldFontName { get { return "malgunbd"; } }

		/// <summary>
		/// Returns the first name that has a file in the fonts folder under any of the extensions,
		/// trying names in array order. Returns the bare name, not a path, and falls back to
		/// defaultFont when none match.
		/// </summary>
		private static string FindFont(string[] fontNames, string defaultFont)
		{
			foreach (string fontName in fontNames)
			{
				foreach (string ext in DefaultFileNameExtensions)
				{
					if (File.Exists(Path.Combine(fontPath, fontName + ext)))
					{
						return fontName;
					}
				}
			}
			return defaultFont;
		}

		//============================================================================
		public static bool OpenFontManager(FNCanvas canvas = null)
		{
			// Only the first call after startup or after CloseFontManager does any work; later
			// calls ignore the canvas argument.
			if (fontPath == null)
			{
				FNFont.canvas = canvas;

				// fontPath is set before the preload Load calls, so their own call to
				// OpenFontManager returns at once instead of recursing.
				fontPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "Fonts");
				// Cache holds 25 fonts; an idle font may be evicted after 2 seconds, and is always
				// evicted after 600 seconds.
				fontCache = new FNFontCache(FNFontCache.DEFAULT_CACHE_SIZE, FNFontCache.DEFAULT_MIN_AGE_SECONDS, FNFontCache.DEFAULT_MAX_AGE_SECONDS);

				if (canvas != null)
				{
					// font loads appear to be expensive, so preload these common fonts
					FNFont font = Load(canvas, DefaultFontName, DefaultFontSize);
					// These fonts keep their initial reference count of 1 and are not unloaded
					// here, so eviction never picks them. The title fonts share face names with
					// the regular ones but differ in size, so they are separate cache entries.
					font = Load(canvas, DefaultBoldFontName, DefaultFontSize);
					font = Load(canvas, DefaultTitleFontName, DefaultTitleFontSize);
					font = Load(canvas, DefaultTitleBoldFontName, DefaultTitleFontSize);
				}
			}
			return true;
		}

		//============================================================================
		public static void CloseFontManager()
		{
			if (fontCache != null)
			{
				fontCache.Dispose();
			}
			// Clearing fontPath lets the next Load rebuild the manager from scratch.
			fontCache = null;
			fontPath = null;
		}

		//============================================================================
		public static void Recontext()
		{
			if (fontCache != null)
			{
				fontCache.Recontext();
			}
		}

		//============================================================================
		public static FNFont Load(FNCanvas canvas, string faceName, float size, bool underline = false, bool strikeThrough = false, bool preload = true)
		{
			OpenFontManager(canvas);
			// Rounding to one decimal lets 13.04 and 13.0 share one cache entry. The face is still
			// set to the truncated whole pixel size, so 13.5 renders at 13 pixels but is cached
			// apart from 13.
			size = (float)Math.Round(size, 1);
			lock (fontCache)
			{
				return fontCache.Load(canvas, faceName, size, underline, strikeThrough, preload);
			}
		}

		//============================================================================
		public static bool Unload(FNFont font)
		{
			var status = false;
			FNFontCache cache = fontCache;
			if (cache == null)
			{
				return status;
			}
			lock (cache)
			{
				status = cache.Unload(font);
			}
			return status;
		}

		//============================================================================
		public bool FNFontKerning { get; set; } = true;
		public bool Hinting { get; set; } = true;
		public bool Filtering { get; set; } = true;

		private DateTime lastReferencedTime = DateTime.UtcNow;
		private int refCount = 1;

		protected int RefCount { get { return refCount; } }
		/// <summary>
		/// Records the time of use so that eviction can order idle fonts by last use.
		/// </summary>
		protected int AddRef()
		{
			refCount = Interlocked.Increment(ref refCount);
			lastReferencedTime = DateTime.UtcNow;
			return refCount;
		}
		/// <summary>
		/// Reaching zero does not dispose the font; it only makes it a candidate for
		/// RemoveStaleFonts.
		/// </summary>
		protected int DecRef()
		{
			refCount = Interlocked.Decrement(ref refCount);
			lastReferencedTime = DateTime.UtcNow;
			return refCount;
		}

		//============================================================================
		private FNFont(FNCanvas canvas, string faceName, float size, bool underline = false, bool strikeThrough = false, bool preload = true)
		{
			FaceName = faceName;
			Size = size;
			Underline = underline;
			StrikeThrough = strikeThrough;

			// create the freetype glyph set
			string fontFile = Path.ChangeExtension(Path.Combine(fontPath, faceName), "ttf");
			if (!File.Exists(fontFile))
			{
				fontFile = Path.ChangeExtension(fontFile, "ttc");
			}
			face = new FreeType.Face(fontFile);
			if (face == null)
			{
				return;
			}

			// select the character map and size
			face.SelectCharmap(FreeType.FTEncoding.UNICODE);
			// Width and height are both the size truncated to whole pixels.
			face.SetPixelSize((uint)size, (uint)size);

			// do that for the backup font as well
			if (backUpFace != null)
			{
				backUpFace.SelectCharmap(FreeType.FTEncoding.UNICODE);
				backUpFace.SetPixelSize((uint)size, (uint)size);
			}

			// do that for the Japanese backup font as well
			if (japaneseBackUpFace != null)
			{
				japaneseBackUpFace.SelectCharmap(FreeType.FTEncoding.UNICODE);
				japaneseBackUpFace.SetPixelSize((uint)size, (uint)size);
			}

			// preload the image atlas and glyphs
			Initialize(canvas, preload);
		}

		/// <summary>
		/// Chooses the atlas edge length, doubling for each doubling of font size. With preload, 13
		/// px gives 128 and 30 px gives 256. Without preload the base is 32, so 30 px gives 64.
		/// </summary>
		public static int CalcAtlasSize(float fontSize, bool preload)
		{
			int atlasSize = preload ? DefaultFontAtlasSize : DefaultFontAtlasSize / 4;

			// larger font requires larger atlas
			if (fontSize < 20)
			{
				return atlasSize;
			}
			if (fontSize < 40)
			{
				return atlasSize * 2;
			}
			if (fontSize < 80)
			{
				return atlasSize * 4;
			}
			if (fontSize < 160)
			{
				return atlasSize * 8;
			}
			if (fontSize < 320)
			{
				return atlasSize * 16;
			}
			if (fontSize < 640)
			{
				return atlasSize * 32;
			}
			if (fontSize < 1280)
			{
				return atlasSize * 64;
			}
			return atlasSize * 128;
		}

		//============================================================================
		public void Initialize(FNCanvas canvas, bool preload = false)
		{
			// determine the size of the atlas that we require
			bool resize = (Atlas != null);
			if (Atlas != null)
			{
				// Unsubscribe before disposing so the old atlas cannot raise events on this font.
				Atlas.AtlasResized -= HandleAtlasResized;
				Atlas.Dispose();
			}

			Atlas = new FNImageAtlasSet(canvas, CalcAtlasSize(Size, preload), 1, paused);
			Atlas.AtlasResized += HandleAtlasResized;

			// create a dictionary of glyphs
			if (glyphs != null)
			{
				// Cleared because the old glyph regions pointed into the atlas that was just
				// disposed.
				glyphs.Clear();
			}
			else
			{
				glyphs = new FNFontGlyphDict();
			}

			if(!(MinimumPreloadFontsDictionary.ContainsKey(FaceName)))
			{
				MinimumPreloadFontsDictionary[FaceName] = DefaultFontPreloadCharacters;
			}

			// Loaded first so that GetGlyphs can substitute it for characters the measurement
			// below cannot render.
			GetGlyph(DefaultSpecialChar);
			// A non-preloaded font of an already measured face only measures its stored two
			// characters, which still gives the same height and underhang.
			Size size = StringSize(preload ? DefaultFontPreloadCharacters : MinimumPreloadFontsDictionary[FaceName], out fontUnderhang);
			Height = size.Height;

			// This reads the forced language or the UI culture, not FNRes.Loader.Language, which
			// chooses the default face names.
			string language = String.IsNullOrEmpty(FNResLoaderBase.ForceLanguage) ? System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName : FNResLoaderBase.ForceLanguage;
			if (preload)
			{
				if (language == "zh" || language == "ko" || language == "ja")
				{
					string preloadChars = language == "zh" ? ChinesePreloadCharacters : language == "ko" ?  KoreanPreloadCharacters : JapanesePreloadCharacters;
					int underhang;
					Size preloadSize = StringSize(preloadChars, out underhang);
					// When the Latin set reaches deeper below the baseline than the CJK set,
					// Height grows by the difference. For example, with underhangs of 4 and 2,
					// Height gains 2.
					if (fontUnderhang > underhang)
					{
						Height += fontUnderhang - underhang;
					}
				}
			}

			if (resize && AtlasResized != null)
			{
				AtlasResized(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Raised when Initialize replaces an existing atlas, and when the atlas itself reports a
		/// resize; either way, glyph regions from before are stale.
		/// </summary>
		public EventHandler AtlasResized;
		private void HandleAtlasResized(object sender, EventArgs e)
		{
			if (AtlasResized != null)
			{
				AtlasResized(this, EventArgs.Empty);
			}
		}

		//============================================================================
		~FNFont()
		{
			Dispose(false);
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// Faces are disposed only from Dispose(); the atlas is released in both paths, the
		/// finalizer included.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (face != null)
				{
					face.Dispose();
				}
				if (backUpFace != null)
				{
					backUpFace.Dispose();
				}
				if (japaneseBackUpFace != null)
				{
					japaneseBackUpFace.Dispose();
				}
			}
			face = null;
			backUpFace = null;
			japaneseBackUpFace = null;
			glyphs = null;

			if (Atlas != null)
			{
				Atlas.AtlasResized -= HandleAtlasResized;
				Atlas.Dispose();
				Atlas = null;
			}
		}

		//============================================================================
		public IFNImageAtlas Atlas { get; private set; }
		public string FaceName { get; }
		public float Size { get; }
		public bool Underline { get; }
		public bool StrikeThrough { get; }
		public int Height { get; private set; }
		public int Underhang { get { return fontUnderhang; } }

		//============================================================================
		// get the glyph for a given Unicode character, load it if not found already in the cache
		public FNFontGlyph GetGlyph(char unicode)
		{
			// Cached glyphs return at once; otherwise they are rendered and stored, with kerning
			// against every glyph already cached.
			if (glyphs.ContainsKey(unicode))
			{
				return glyphs[unicode];
			}

			if (unicode == DefaultSpecialChar)
			{
				// the special character will be a solid 4 x 4 pixel square
				FNImageAtlasRegion region = Atlas.CreateRegion(4, 4);
				// Depth bytes per pixel for 16 pixels, all at 255, so the square is fully covered
				// in every channel.
				byte[] buf = new byte[Atlas.Depth * 16];
				for (int i = 0; i < buf.Length; i++)
				{
					buf[i] = 255;
				}
				bool regionSet = Atlas.SetRegion(region, buf);
				// Zero offset and zero advance, so the square takes no horizontal room in measured
				// strings. regionSet is false if the atlas was paused; ResetRegions then uploads
				// the pixels later.
				FNFontGlyph glyph = new FNFontGlyph(DefaultSpecialChar, region, Point.Empty) { regionSet = regionSet };
				glyphs[unicode] = glyph;
				return glyph;
			}

			return LoadGlyphs(unicode.ToString()) == 0 ? glyphs[unicode] : null;
		}

		//============================================================================
		// get the glyphs for a given Unicode string, load them if not found already in the cache
		public FNFontGlyphList GetGlyphs(string unicode)
		{
			// The result has exactly one entry per character, so its count matches text.Length as
			// GetArrays requires.
			FNFontGlyphList glyphs = new FNFontGlyphList();
			for (int i = 0; i < unicode.Length; i++) {
				FNFontGlyph glyph = GetGlyph(unicode[i]);
				if (glyph == null) {
					glyph = GetGlyph(DefaultSpecialChar);
				}
				glyphs.Add(glyph);
			}
			return glyphs;
		}

		//============================================================================
		private void PauseInternal()
		{
			// Called only by the cache, under its lock.
			Atlas.Pause();
		}

		private void ResumeInternal()
		{
			Atlas.Resume();
			// Uploads pixels for glyphs whose regions were created while the atlas was paused.
			ResetRegions();
		}

		/// <summary>
		/// Re-renders each glyph whose region exists but holds no pixels yet, once its atlas is no
		/// longer paused. It uses the same load flags as LoadGlyphs so the bitmap fits the region
		/// reserved for it.
		/// </summary>
		private void ResetRegions()
		{
			foreach (KeyValuePair<char, FNFontGlyph> entry in glyphs)
			{
				if (entry.Value.region != null && !entry.Value.region.Atlas.Paused && !entry.Value.regionSet)
				{
					if (entry.Value.unicode == DefaultSpecialChar)
					{
						// the special character will be a solid 4 x 4 pixel square
						byte[] buf = new byte[Atlas.Depth * 16];
						for (int i = 0; i < buf.Length; i++)
						{
							buf[i] = 255;
						}
						entry.Value.regionSet = Atlas.SetRegion(entry.Value.region, buf);
					}
					else
					{
						// render the glyph to a bitmap, then add it to the alpha atlas
						FreeType.FTLoad flags0 = FreeType.FTLoad.DEFAULT;
						FreeType.FTLoad flags1 = FreeType.FTLoad.RENDER | (Hinting ? FreeType.FTLoad.FORCE_AUTOHINT : FreeType.FTLoad.NO_AUTOHINT | FreeType.FTLoad.NO_HINTING);
						if (Atlas.Depth == 3)
						{
							FreeType.SetLcdFilter(FreeType.FTLcdFilter.LIGHT);
							flags0 = FreeType.FTLoad.TARGET_LCD;
						}
						FreeType.Face face = GetFace(entry.Value.unicode, out uint index);
						face.LoadGlyph(index, flags0 | flags1);
						FreeType.FTGlyphSlot slot = face.Glyph;
						if (slot.bitmap.buffer != IntPtr.Zero && slot.bitmap.width > 0 && slot.bitmap.rows > 0)
						{
							entry.Value.regionSet = Atlas.SetRegion(entry.Value.region, slot.bitmap.buffer, slot.bitmap.pitch);
						}
						else
						{
							// The glyph now has an empty region and draws nothing.
							entry.Value.region = new FNImageAtlasRegion(Atlas, Rectangle.Empty);
						}
					}
				}
			}
		}

		//============================================================================
		// load all the glyphs for the specified Unicode string
		// returns the number of new glyphs loaded
		public int LoadGlyphs(string unicode)
		{
			int loaded = 0;
			for (int i = 0; i < unicode.Length; i++)
			{
				// render the glyph to a bitmap, then add it to the alpha atlas
				FreeType.FTLoad flags0 = FreeType.FTLoad.DEFAULT;
				// Hinting uses FreeType's auto-hinter; otherwise all hinting is turned off.
				FreeType.FTLoad flags1 = FreeType.FTLoad.RENDER | (Hinting ? FreeType.FTLoad.FORCE_AUTOHINT : FreeType.FTLoad.NO_AUTOHINT | FreeType.FTLoad.NO_HINTING);
				if (Atlas.Depth == 3)
				{
					FreeType.SetLcdFilter(FreeType.FTLcdFilter.LIGHT);
					// LCD rendering yields a bitmap three subpixels wide for each pixel, which is
					// why the width is divided by Depth below.
					flags0 = FreeType.FTLoad.TARGET_LCD;
				}
				// Uses the fallback faces when the primary face lacks the character.
				FreeType.Face face = GetFace(unicode[i], out uint index);
				face.LoadGlyph(index, flags0 | flags1);
				Point offset = Point.Empty;
				FreeType.FTGlyphSlot slot = face.Glyph;
				bool regionSet = false;
				// bitmap_top is the height of the bitmap above the baseline and bitmap_left the
				// gap from the pen position. Both are read before the slot is reloaded below.
				offset.Y = slot.bitmap_top;
				offset.X = slot.bitmap_left;
				FNImageAtlasRegion region = null;
				if (slot.bitmap.buffer != IntPtr.Zero && slot.bitmap.width > 0 && slot.bitmap.rows > 0)
				{
					// For a 30-byte-wide LCD bitmap at depth 3, the region is 10 pixels wide.
					region = Atlas.CreateRegion((int)(slot.bitmap.width / Atlas.Depth), (int)slot.bitmap.rows);
					regionSet = Atlas.SetRegion(region, slot.bitmap.buffer, slot.bitmap.pitch);
				}
				else
				{
					// Glyphs with no pixels, such as a space, get an empty region so layout can
					// still read its size.
					region = new FNImageAtlasRegion(Atlas, Rectangle.Empty);
				}
				FNFontGlyph glyph = new FNFontGlyph(unicode[i], region, offset);
				// The bitmap has already been copied into the atlas, so reloading the slot is
				// possible. The advance is taken from an unhinted load so spacing does not depend
				// on the Hinting setting.
				face.LoadGlyph(index, flags0 | (FreeType.FTLoad.RENDER | FreeType.FTLoad.NO_HINTING));
				// FreeType advances are in 1/64 pixel units, so a raw x of 640 gives 10 pixels.
				glyph.advance = new SizeF((float)slot.advance.x / 64.0f, (float)slot.advance.y / 64.0f);
				glyph.regionSet = regionSet;
				glyphs[glyph.unicode] = glyph;
			}

			// generate the kernings for top of these new glyphs
			GenerateKerning(unicode);

			// reset regions in glyphs that have not been set yet
			ResetRegions();
			return loaded;
		}

		//============================================================================
		// generate the kernings for the tops of the specified Unicode string
		public void GenerateKerning(string unicode)
		{
			for (int i = 0; i < unicode.Length; i++)
			{
				FNFontGlyph first = GetGlyph(unicode[i]);
				if (first != null)
				{
					FreeType.Face firstFace = GetFace(first.unicode, out uint firstIndex);
					foreach (KeyValuePair<char, FNFontGlyph> entry in glyphs)
					{
						if (entry.Key != DefaultSpecialChar) {
							FNFontGlyph second = entry.Value;
							// The partner's index comes from the first glyph's face, even when the
							// partner was rendered from a fallback face.
							uint secondIndex = firstFace.GetCharIndex(second.unicode);
							firstFace.GetKerning(secondIndex, firstIndex, FreeType.FTKerningMode.UNFITTED, out FreeType.FTVector kerning);
							if (kerning.x != 0) {
								// The raw x value is in 1/64 pixel units, and only non-zero values
								// are stored, so a missing entry means zero.
								first.kernings[second.unicode] = new FNFontKerning(second.unicode, kerning.x / 64.0f);
							}
							firstFace.GetKerning(firstIndex, secondIndex, FreeType.FTKerningMode.UNFITTED, out kerning);
							if (kerning.x != 0) {
								second.kernings[first.unicode] = new FNFontKerning(first.unicode, kerning.x / 64.0f);
							}
						}
					}
				}
			}
		}

		//============================================================================
		public FreeType.Face GetFace(char unicode, out uint index)
		{
			FreeType.Face useFace = face;
			// An index of 0 is FreeType's missing-glyph index and triggers the fallback faces. If
			// every face returns 0, the primary face's index is used.
			index = face.GetCharIndex(unicode);
			if (backUpFace != null && index == 0)
			{
				useFace = backUpFace;
				index = useFace.GetCharIndex(unicode);
			}
			// The Japanese face is tried only when the loader language is ja.
			if (FNRes.Loader.Language == "ja" && japaneseBackUpFace != null && index == 0)
			{
				useFace = japaneseBackUpFace;
				index = useFace.GetCharIndex(unicode);
			}
			return useFace;
		}

		//============================================================================
		public Size StringSize(FNFontGlyphList glyphs, out int underhang)
		{
			SizeF size = SizeF.Empty;
			float fontLowestPixel = 0;
			FNFontGlyph prevGlyph = null;
			char characterThroughHighestPixel = ' ';
			char characterThroughLowestPixel = ' ';
			foreach (FNFontGlyph curGlyph in glyphs) {
				// A skipped entry does not update prevGlyph, so the next glyph is kerned against
				// the last glyph that was measured.
				if (curGlyph == null || curGlyph.region == null) {
					continue;
				}

				float curLowestPixel = curGlyph.region.Height - curGlyph.offset.Y;
				if (curLowestPixel > fontLowestPixel)
				{
					fontLowestPixel = curLowestPixel;
					characterThroughLowestPixel = curGlyph.unicode;
				}
				float curHighestPixel = curGlyph.region.Height - curLowestPixel;
				if (curHighestPixel > size.Height)
				{
					size.Height = curHighestPixel;
					characterThroughHighestPixel = curGlyph.unicode;
				}

				size.Width += curGlyph.advance.Width + (prevGlyph != null ? curGlyph.GetKerning(prevGlyph.unicode) : 0.0f);

				prevGlyph = curGlyph;
			}
			underhang = (int)fontLowestPixel;
			size.Width = (float)Math.Ceiling(size.Width);
			size.Height = size.Height + fontLowestPixel;
			// The first measurement of a face replaces the default preload string with the two
			// characters that set the extremes. This can throw if FaceName has no entry, which
			// Initialize adds before it measures.
			if(MinimumPreloadFontsDictionary[FaceName] == DefaultFontPreloadCharacters)
			{
				MinimumPreloadFontsDictionary[FaceName] = characterThroughHighestPixel.ToString() + characterThroughLowestPixel.ToString();
			}

			return size.ToSize();
		}

		//============================================================================
		public Size StringSize(string text, out FNFontGlyphList glyphs, out int underhang)
		{
			glyphs = GetGlyphs(text);
			return StringSize(glyphs, out underhang);
		}

		//============================================================================
		public Size StringSize(string text, out int underhang)
		{
			return StringSize(text, out FNFontGlyphList glyphs, out underhang);
		}

		//============================================================================
		public Size StringSize(string text)
		{
			return StringSize(text, out int _);
		}

		//============================================================================
		public Size MultiLineStringSize(string text)
		{
			Size size = new Size(0, 0);
			string[] lines = text.Split(new char[] { '\n' });
			// A single line uses its measured height. Several lines use the font's Height per
			// line, so "a\nbb" is as wide as "bb" and 2 × Height tall.
			if (lines.Length == 1)
			{
				size = StringSize(text);
			}
			else
			{
				foreach (string line in lines)
				{
					Size lineSize = StringSize(line);
					if (lineSize.Width > size.Width)
					{
						size.Width = lineSize.Width;
					}
					size.Height += Height;
				}
			}
			return size;
		}

		//============================================================================
		public Size GetArrays(FNArrays textArrays, FNArrays lineArrays, string text, Color color, out FNFontGlyphList glyphs, out int underhang)
		{
			Size size = StringSize(text, out glyphs, out underhang);
			// Every string uses the font-wide Height and Underhang, so the baseline sits at Height
			// − Underhang whatever the string holds, and labels line up.
			size.Height = Height; // was using fontLowestPixel, changed for alignment with non-selected labels
			underhang = Underhang;

			// Room is reserved for one rectangle per character, since GetGlyphs returns one glyph
			// per character.
			textArrays.AllocRects(text.Length, true, true);
			if (lineArrays != null)
			{
				if (Underline || StrikeThrough)
				{
					lineArrays.AllocRects((Underline ? 1 : 0) + (StrikeThrough ? 1 : 0), false, true);
				}
				else
				{
					lineArrays.Clear();
				}
			}

			float rightSide = 0;
			FNFontGlyph prevGlyph = null;
			FNMultiAtlasArrays multiAtlas = textArrays as FNMultiAtlasArrays;
			foreach (FNFontGlyph glyph in glyphs)
			{
				rightSide += prevGlyph != null ? glyph.GetKerning(prevGlyph.unicode) : 0.0f;
				// Kerning moves the pen before the glyph is placed. The left edge is rounded to a
				// whole pixel and the right edge truncated, keeping the glyph's width.
				float left = (int)Math.Round(rightSide + glyph.offset.X);
				float right = (int)(left + glyph.region.Width);
				// Baseline plus the glyph's depth below it. With Height 18 and Underhang 4 the
				// baseline is 14, so a glyph 13 tall with offset.Y 9 spans from top 5 to bottom
				// 18.
				float bottom = size.Height - underhang + glyph.region.Height - glyph.offset.Y;
				float top = (int)(bottom - glyph.region.Height);
				if (multiAtlas != null)
				{
					// Multi-atlas arrays also get the atlas of each glyph's region, since glyphs
					// may sit in different atlases.
					multiAtlas.AddRect(glyph.region.Atlas, left, top, right, bottom, glyph.region.TopLeft.X, glyph.region.TopLeft.Y, glyph.region.BottomRight.X, glyph.region.BottomRight.Y, color);
				}
				else
				{
					textArrays.AddRect(left, top, right, bottom, glyph.region.TopLeft.X, glyph.region.TopLeft.Y, glyph.region.BottomRight.X, glyph.region.BottomRight.Y, color);
				}
				rightSide += glyph.advance.Width;
				prevGlyph = glyph;
			}

			if (lineArrays != null)
			{
				FNMultiAtlasArrays multiAtlasLines = lineArrays as FNMultiAtlasArrays;
				if (Underline)
				{
					// One pixel below the baseline, running from 0 to the final pen position.
					float top = size.Height - underhang + 1;
					float bottom = top + FNCanvas.Scale(1); // underlineThickness;
					if (multiAtlasLines != null)
					{
						multiAtlasLines.AddRect(0, top, rightSide, bottom, color);
					}
					else
					{
						lineArrays.AddRect(0, top, rightSide, bottom, color);
					}
				}
				if (StrikeThrough)
				{
					// Three fifths of the way down from the top to the baseline, truncated: a
					// baseline of 14 gives 8.
					var top = (int)((size.Height - underhang) / 5.0 * 3.0);
					float bottom = top + FNCanvas.Scale(1); // underlineThickness;
					if (multiAtlasLines != null)
					{
						multiAtlasLines.AddRect(0, top, rightSide, bottom, color);
					}
					else
					{
						lineArrays.AddRect(0, top, rightSide, bottom, color);
					}
				}
			}

			return size;
		}

		//============================================================================
		public SizeF GetArrays(FNArrays textArrays, FNArrays lineArrays, string text, Color color)
		{
			return GetArrays(textArrays, lineArrays, text, color, out FNFontGlyphList glyphs, out int _);
		}

		//============================================================================
		private class FNFontCache : IDisposable
		{
			public const int DEFAULT_CACHE_SIZE = 25;
			public const int DEFAULT_MIN_AGE_SECONDS = 2;
			public const int DEFAULT_MAX_AGE_SECONDS = 10 * 60; // 10 minutes

			private TimeSpan minAge;
			private TimeSpan maxAge;

			private FNFontList fonts = new FNFontList();

			//============================================================================
			public FNFontCache(int size = DEFAULT_CACHE_SIZE, int minAgeSec = DEFAULT_MIN_AGE_SECONDS, int maxAgeSec = DEFAULT_MAX_AGE_SECONDS)
			{
				Size = size;
				minAge = TimeSpan.FromSeconds(minAgeSec);
				maxAge = TimeSpan.FromSeconds(maxAgeSec);
			}

			//============================================================================
			public void Dispose()
			{
				lock (fonts)
				{
					foreach (FNFont font in fonts)
					{
						font.Dispose();
					}
					fonts.Clear();
				}
			}

			//============================================================================
			public int Size { get; set; }

			//============================================================================
			public FNFont Load(FNCanvas canvas, string faceName, float size, bool underline = false, bool strikeThrough = false, bool preload = true)
			{
				FNFont ret = null;
				lock (fonts)
				{
					// Size is compared after FNFont.Load has rounded it, so near-equal requests
					// match.
					ret = fonts.Find(f => { return ((f.FaceName == faceName) && (f.Size == size) && (f.Underline == underline) && (f.StrikeThrough == strikeThrough)); });
					if (ret == null)
					{
						int start = Environment.TickCount;
						// A new font starts with a reference count of 1, so it counts as taken by
						// this caller.
						ret = new FNFont(canvas, faceName, size, underline, strikeThrough, preload); // this can take 10ms
						fonts.Add(ret);
					}
					else
					{
						ret.AddRef();
					}
					RemoveStaleFonts();
				}
				return ret;
			}

			//============================================================================
			public bool Unload(FNFont font)
			{
				lock (fonts)
				{
					RemoveStaleFonts();
					if (fonts.Contains(font))
					{
						// Only lowers the count; a font reaching zero stays cached until
						// RemoveStaleFonts evicts it. A font not in the cache returns false and is
						// left alone.
						int refCount = font.DecRef();
						return true;
					}
					return false;
				}
			}

			//============================================================================
			public void Pause()
			{
				lock (fonts)
				{
					RemoveStaleFonts();
					foreach (FNFont font in fonts)
					{
						font.PauseInternal();
					}
				}
			}

			//============================================================================
			public void Resume()
			{
				lock (fonts)
				{
					RemoveStaleFonts();
					foreach (FNFont font in fonts)
					{
						font.ResumeInternal();
					}
				}
			}

			//============================================================================
			public void Recontext()
			{
				lock (fonts)
				{
					RemoveStaleFonts();
					foreach (FNFont font in fonts)
					{
						// Rebuilds each atlas with the canvas given to OpenFontManager. preload is
						// false, so atlases use the smaller base size and a measured face only
						// measures its stored two characters.
						font.Initialize(FNFont.canvas);
					}
				}
			}

			//============================================================================
			private int RemoveStaleFonts()
			{
				lock (fonts)
				{
					int removedCount = 0;
					DateTime now = DateTime.UtcNow;
					// Candidates are fonts with no references that have been idle longer than
					// minAge, oldest first.
					var candidates = fonts.FindAll(f => ((f.RefCount == 0) && (now - f.lastReferencedTime) > minAge)).OrderBy(f => f.lastReferencedTime).ToList();
					foreach (FNFont candidate in candidates)
					{
						// Eviction stops at the first candidate once the cache is within Size and
						// that candidate is no older than maxAge. For example, 27 fonts with three
						// idle 5-second candidates lose the two oldest and keep the third. Fonts
						// idle past maxAge are removed even when the cache is under Size.
						if (fonts.Count <= Size && (now - candidate.lastReferencedTime) <= maxAge)
						{
							break;
						}
						if (fonts.Remove(candidate))
						{
							candidate.Dispose();
							++removedCount;
						}
					}
					return removedCount;
				}
			}
		}
	}

	//============================================================================
	public class FNFontList : List<FNFont>
	{
	}

	//============================================================================
	public class FNFontGlyph
	{
		public char unicode;
		public FNImageAtlasRegion region;
		public bool regionSet;
		/// <summary>
		/// X is the gap from the pen position to the bitmap's left edge; Y is the bitmap's height
		/// above the baseline.
		/// </summary>
		public PointF offset = Point.Empty;
		/// <summary>
		/// Pen movement after this glyph, in pixels.
		/// </summary>
		public SizeF advance = SizeF.Empty;
		/// <summary>
		/// Keyed by the character that precedes this glyph.
		/// </summary>
		public FNFontKerningList kernings = new FNFontKerningList();

		//============================================================================
		public FNFontGlyph(char unicode, FNImageAtlasRegion region, PointF offset)
		{
			this.unicode = unicode;
			this.region = region;
			this.offset = offset;
		}

		//============================================================================
		public float GetKerning(char unicode)
		{
			if (kernings.ContainsKey(unicode))
			{
				return kernings[unicode].kerning;
			}
			return 0;
		}
	}

	//============================================================================
	public class FNFontGlyphList : List<FNFontGlyph>
	{
	}

	//============================================================================
	public class FNFontGlyphDict : Dictionary<char, FNFontGlyph>
	{
	}

	//============================================================================
	public class FNFontKerning
	{
		public char unicode;
		/// <summary>
		/// Horizontal adjustment, in pixels, added to the pen before the following glyph.
		/// </summary>
		public float kerning;

		//============================================================================
		public FNFontKerning(char unicode, float kerning)
		{
			this.unicode = unicode;
			this.kerning = kerning;
		}
	}

	//============================================================================
	public class FNFontKerningList : Dictionary<char, FNFontKerning>
	{
	}
}
