namespace IxlaRel.OpenGL.UI
{
	/// <summary>
	/// Modal hidden event handler.
	/// </summary>
	public delegate void ModalHiddenEventHandler(object sender, FNModalHiddenEventArgs e);
}
