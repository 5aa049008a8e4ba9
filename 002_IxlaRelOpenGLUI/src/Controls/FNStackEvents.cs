namespace IxlaRel.OpenGL.UI.Controls
{
	/// <summary>
	/// Stack cancel event handler.
	/// </summary>
	public delegate void FNStackCancelEventHandler(object sender, FNStackCancelEventArgs e);

	/// <summary>
	/// Stack event handler.
	/// </summary>
	public delegate void FNStackEventHandler(object sender, FNStackEventArgs e);
}
