using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using IxlaRel.OpenGL.UI;

namespace IxlaRel.OpenGL.Res
{
	/// <summary>
	/// Loads the resources embedded in an assembly under "name/": images/KEY.png, strings/LANG.txt
	/// (lines of KEY=text; en is the fallback) and assets/FILE (text). Everything is cached, and
	/// nothing here touches OpenGL.
	/// </summary>
	public class FNResLoader : FNResLoaderBase
	{
		private string name;
		private Assembly assembly;
		private Dictionary<string, FNBitmap> images = new Dictionary<string, FNBitmap>();
		private Dictionary<string, string> assets = new Dictionary<string, string>();
		private Dictionary<string, Dictionary<string, string>> strings = new Dictionary<string, Dictionary<string, string>>();

		public FNResLoader(string name, Assembly assembly)
		{
			this.name = name;
			this.assembly = assembly;
		}

		private byte[] Read(string path)
		{
			using (Stream s = assembly.GetManifestResourceStream(name + "/" + path))
			{
				if (s == null)
					return null;
				var ms = new MemoryStream();
				s.CopyTo(ms);
				resourceCount++;
				resourceBytes += (int)ms.Length;
				return ms.ToArray();
			}
		}

		public FNBitmap GetImage(string key)
		{
			lock (images)
			{
				FNBitmap image;
				if (!images.TryGetValue(key, out image))
				{
					byte[] data = Read("images/" + key + ".png");
					if (data == null)
					{
						FNLogger.Error("FNResLoader.GetImage: no image {0}", key);
						return null;
					}
					// the stream stays open for the bitmap's lifetime
					image = new FNBitmap(new Bitmap(new MemoryStream(data)), key);
					images[key] = image;
				}
				return image;
			}
		}

		/// <summary>
		/// Returns the text of the asset file.
		/// </summary>
		public string GetAssetFile(string file)
		{
			lock (assets)
			{
				string text;
				if (!assets.TryGetValue(file, out text))
				{
					byte[] data = Read("assets/" + file);
					text = data == null ? null : Encoding.UTF8.GetString(data);
					assets[file] = text;
				}
				return text;
			}
		}

		/// <summary>
		/// The string in the current language, else in English, else the key itself.
		/// </summary>
		public string GetString(string key)
		{
			string text;
			if (Strings(Language).TryGetValue(key, out text) || Strings("en").TryGetValue(key, out text))
				return text;
			return key;
		}

		private Dictionary<string, string> Strings(string language)
		{
			lock (strings)
			{
				Dictionary<string, string> table;
				if (!strings.TryGetValue(language, out table))
				{
					table = new Dictionary<string, string>();
					byte[] data = Read("strings/" + language + ".txt");
					if (data != null)
					{
						foreach (string line in Encoding.UTF8.GetString(data).Split('\n'))
						{
							int eq = line.IndexOf('=');
							if (eq > 0 && !line.StartsWith("#"))
								table[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).TrimEnd('\r');
						}
					}
					strings[language] = table;
				}
				return table;
			}
		}
	}
}
