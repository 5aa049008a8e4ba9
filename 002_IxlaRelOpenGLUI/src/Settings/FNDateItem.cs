using System;
using System.Drawing;
using System.Globalization;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Settings
{
	/// <summary>
	/// Settings item containing a date.
	/// </summary>
	public class FNDateItem : FNItem
	{
		#region Constructors

		/// <summary>
		/// Initialize this FNDateItem with the specified canvas, name, and title.
		/// </summary>
		/// <param name="canvas">The OpenGL canvas.</param>
		/// <param name="name">The name of the date item.</param>
		/// <param name="title">The title of the date item.</param>
		public FNDateItem(FNCanvas canvas, string name, string title) : base(canvas, name, title)
		{
			AccessoryType = FNAccessoryType.Chevron;
			Accessory.Tapped += HandleTapped;
			Tapped += HandleTapped;
			Value = DateTime.Now;

			canvasResizedHandler = HandleCanvasResized;
			canvas.Resized += canvasResizedHandler;
		}

		/// <summary>
		/// Dispose of the unmanaged resources used by this FNDateItem.  Overrides FNItem.Dispose.
		/// </summary>
		/// <param name="disposing">True if dispose is being called on this instance explicitly.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (dateControl != null)
					dateControl.Dispose();
				if (canvasResizedHandler != null)
					canvas.Resized -= canvasResizedHandler;
			}
			dateControl = null;
			canvasResizedHandler = null;
			base.Dispose(disposing);
		}
		#endregion

		#region Properties

		/// <summary>
		/// The current date.
		/// </summary>
		public virtual DateTime Value
		{
			get
			{
				return date;
			}
			set
			{
				if (value == date)
					return;
				date = value;
				Text = date.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
			}
		}
		#endregion

		#region Public - Event handlers

		/// <summary>
		/// Called when the control is tapped by the user.
		/// </summary>
		/// <param name="sender">Object that fired the event.</param>
		/// <param name="e">Event arguments.</param>
		public void HandleTapped(object sender, EventArgs e)
		{
			if (dateControl == null)
			{
				dateControl = new FNDate(canvas, "dateControl");
				dateControl.ContainerInfo.DisposeOnClose = false;
				dateControl.DateSelected += HandleDateSelected;
			}

			Point point = new Point(canvas.CanvasLocation(Accessory).X - dateControl.Width, canvas.CanvasLocation(Accessory).Y);
			if (point.Y < 0)
				point.Y = 0;
			else if (point.Y + dateControl.Height > canvas.ClientControl.Height)
				point.Y = canvas.ClientControl.Height - dateControl.Height;
			dateControl.Location = point;
			dateControl.Date = date;

			canvas.ShowModal(dateControl, true, false, null, false);
		}
		#endregion

		#region Private - Event handlers

		/// <summary>
		/// Called when the canvas has been resized.
		/// </summary>
		/// <param name="sender">Object that fired the event.</param>
		/// <param name="e">Event arguments.</param>
		private void HandleCanvasResized(object sender, EventArgs e)
		{
			if (dateControl != null)
			{
				Point point = new Point(canvas.CanvasLocation(Accessory).X - dateControl.Width, canvas.CanvasLocation(Accessory).Y);
				if (point.Y < 0)
					point.Y = 0;
				else if (point.Y + dateControl.Height > canvas.ClientControl.Height)
					point.Y = canvas.ClientControl.Height - dateControl.Height;
				dateControl.Location = point;
			}
		}

		/// <summary>
		/// Called when the date has changed in the date picker.
		/// </summary>
		/// <param name="sender">Object that fired the event.</param>
		/// <param name="e">Event arguments.</param>
		private void HandleDateSelected(object sender, EventArgs e)
		{
			DateTime newDate = ((FNDate)sender).Date;
			if (newDate == date)
				return;
			Value = newDate;
			FireValueChanged();
		}
		#endregion

		#region Protected - Member variables

		/// <summary>
		/// The control that contains the date picker.
		/// </summary>
		protected FNDate dateControl;

		/// <summary>
		/// The date.
		/// </summary>
		protected DateTime date = DateTime.MinValue;

		/// <summary>
		/// The event handler called when the canvas has been resized.
		/// </summary>
		protected EventHandler canvasResizedHandler;
		#endregion
	}
}
