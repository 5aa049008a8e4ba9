using System;
using System.Drawing;

namespace IxlaRel.OpenGL.UI
{
	/// <summary>
	/// Image atlas interface.
	/// </summary>
	public interface IFNImageAtlas : IDisposable
	{
		/// <summary>
		/// Occurs when the atlas image gets resized.
		/// </summary>
		event EventHandler AtlasResized;

		/// <summary>
		/// Refreshes the atlas image.
		/// </summary>
		/// <param name="force">If set to <c>true</c>, force a refresh even if no images have been inserted.</param>
		void Refresh(bool force = false);

		/// <summary>
		/// Resume this instance. Typically called when the app that contains the image atlas is foregrounded.
		/// </summary>
		void Resume();

		/// <summary>
		/// Pause this instance. Typically called when the app that contains the image atlas is backgrounded.
		/// </summary>
		void Pause();

		/// <summary>
		/// Gets a value indicating whether this <see cref="IFNImageAtlas"/> is paused.
		/// </summary>
		/// <value><c>true</c> if paused; otherwise, <c>false</c>.</value>
		bool Paused { get; }

		/// <summary>
		/// Gets the depth of the atlas (bytes per pixel) - 3 for RGB8 or 4 for RGBA8.
		/// </summary>
		/// <value>The depth in bytes.</value>
		int Depth { get; }

		/// <summary>
		/// Gets the size of the atlas.
		/// </summary>
		/// <value>The size.</value>
		Size Size { get; }

		/// <summary>
		/// Gets the texture id.
		/// </summary>
		/// <value>The texture id.</value>
		int TextureId { get; }

		/// <summary>
		/// Set the pixel data for a region.
		/// </summary>
		/// <param name="region">Region.</param>
		/// <param name="data">Data.</param>
		/// <param name="stride">Data stride (row increment width in bytes) - if 0, width*depth will be used.</param>
		/// <returns>true if successful, false if the region hasn't been created.</returns>
		bool SetRegion(FNImageAtlasRegion region, IntPtr data, int stride = 0);

		/// <summary>
		/// Set the pixel data for a region.
		/// </summary>
		/// <param name="region">Region.</param>
		/// <param name="data">Data.</param>
		/// <param name="stride">Data stride (row increment width in bytes) - if 0, width*depth will be used.</param>
		/// <returns>true if successful, false if the region hasn't been created.</returns>
		bool SetRegion(FNImageAtlasRegion region, byte[] data, int stride = 0);

		/// <summary>
		/// Creates a region within the atlas.
		/// </summary>
		/// <returns>The region.</returns>
		/// <param name="width">Width.</param>
		/// <param name="height">Height.</param>
		FNImageAtlasRegion CreateRegion(int width, int height);
	}
}
