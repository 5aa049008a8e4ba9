// Stand-in for UI Automation's provider side (System.Windows.Automation.Provider), Windows' accessibility
// host, which Mono does not have. The provider interfaces IxlaRelOpenGLUI implements, and an
// AutomationInteropProvider that keeps what it is handed: the raised events in RaisedEvents and the
// root provider a window returns in RootProviders, so the accessibility tree can be walked.
using System;
using System.Collections.Generic;
using System.Windows.Automation.Text;

namespace System.Windows.Automation.Provider
{
	public enum NavigateDirection
	{
		Parent = 0,
		NextSibling = 1,
		PreviousSibling = 2,
		FirstChild = 3,
		LastChild = 4
	}

	[Flags]
	public enum ProviderOptions
	{
		ClientSideProvider = 0x1,
		ServerSideProvider = 0x2
	}

	public interface IRawElementProviderSimple
	{
		ProviderOptions ProviderOptions { get; }
		object GetPatternProvider(int patternId);
		object GetPropertyValue(int propertyId);
		IRawElementProviderSimple HostRawElementProvider { get; }
	}

	public interface IRawElementProviderFragment : IRawElementProviderSimple
	{
		IRawElementProviderFragment Navigate(NavigateDirection direction);
		int[] GetRuntimeId();
		Rect BoundingRectangle { get; }
		IRawElementProviderSimple[] GetEmbeddedFragmentRoots();
		void SetFocus();
		IRawElementProviderFragmentRoot FragmentRoot { get; }
	}

	public interface IRawElementProviderFragmentRoot : IRawElementProviderFragment
	{
		IRawElementProviderFragment ElementProviderFromPoint(double x, double y);
		IRawElementProviderFragment GetFocus();
	}

	public interface ITextProvider
	{
		ITextRangeProvider[] GetSelection();
		ITextRangeProvider[] GetVisibleRanges();
		ITextRangeProvider RangeFromChild(IRawElementProviderSimple childElement);
		ITextRangeProvider RangeFromPoint(Point screenLocation);
		ITextRangeProvider DocumentRange { get; }
		SupportedTextSelection SupportedTextSelection { get; }
	}

	public interface ITextRangeProvider
	{
		ITextRangeProvider Clone();
		bool Compare(ITextRangeProvider range);
		int CompareEndpoints(TextPatternRangeEndpoint endpoint, ITextRangeProvider targetRange, TextPatternRangeEndpoint targetEndpoint);
		void ExpandToEnclosingUnit(TextUnit unit);
		ITextRangeProvider FindAttribute(int attribute, object value, bool backward);
		ITextRangeProvider FindText(string text, bool backward, bool ignoreCase);
		object GetAttributeValue(int attribute);
		double[] GetBoundingRectangles();
		IRawElementProviderSimple GetEnclosingElement();
		string GetText(int maxLength);
		int Move(TextUnit unit, int count);
		int MoveEndpointByUnit(TextPatternRangeEndpoint endpoint, TextUnit unit, int count);
		void MoveEndpointByRange(TextPatternRangeEndpoint endpoint, ITextRangeProvider targetRange, TextPatternRangeEndpoint targetEndpoint);
		void Select();
		void AddToSelection();
		void RemoveFromSelection();
		void ScrollIntoView(bool alignToTop);
		IRawElementProviderSimple[] GetChildren();
	}

	public interface IValueProvider
	{
		void SetValue(string value);
		string Value { get; }
		bool IsReadOnly { get; }
	}

	public interface IRangeValueProvider
	{
		void SetValue(double value);
		double Value { get; }
		bool IsReadOnly { get; }
		double Maximum { get; }
		double Minimum { get; }
		double LargeChange { get; }
		double SmallChange { get; }
	}

	public interface IToggleProvider
	{
		void Toggle();
		ToggleState ToggleState { get; }
	}

	public interface IInvokeProvider
	{
		void Invoke();
	}

	public interface IExpandCollapseProvider
	{
		void Expand();
		void Collapse();
		ExpandCollapseState ExpandCollapseState { get; }
	}

	public interface ISelectionProvider
	{
		IRawElementProviderSimple[] GetSelection();
		bool CanSelectMultiple { get; }
		bool IsSelectionRequired { get; }
	}

	public interface ISelectionItemProvider
	{
		void Select();
		void AddToSelection();
		void RemoveFromSelection();
		bool IsSelected { get; }
		IRawElementProviderSimple SelectionContainer { get; }
	}

	public interface IScrollProvider
	{
		void Scroll(ScrollAmount horizontalAmount, ScrollAmount verticalAmount);
		void SetScrollPercent(double horizontalPercent, double verticalPercent);
		double HorizontalScrollPercent { get; }
		double VerticalScrollPercent { get; }
		double HorizontalViewSize { get; }
		double VerticalViewSize { get; }
		bool HorizontallyScrollable { get; }
		bool VerticallyScrollable { get; }
	}

	/// <summary>
	/// The link between providers and the accessibility host. No client is listening unless
	/// ClientsAreListening is set; raised events are kept in RaisedEvents, and the root provider
	/// a window hands over for its handle is kept in RootProviders.
	/// </summary>
	public static class AutomationInteropProvider
	{
		public static readonly List<KeyValuePair<IRawElementProviderSimple, AutomationEventArgs>> RaisedEvents =
			new List<KeyValuePair<IRawElementProviderSimple, AutomationEventArgs>>();

		public static readonly Dictionary<IntPtr, IRawElementProviderSimple> RootProviders =
			new Dictionary<IntPtr, IRawElementProviderSimple>();

		/// <summary>
		/// Settable here, and false until something sets it. In the library this property is
		/// read-only and asks UI Automation whether any client listens.
		/// </summary>
		public static bool ClientsAreListening { get; set; }

		/// <summary>
		/// Only appends the provider and arguments to RaisedEvents, where the library passes the
		/// event on to clients. eventId is checked but not kept.
		/// </summary>
		public static void RaiseAutomationEvent(AutomationEvent eventId, IRawElementProviderSimple provider, AutomationEventArgs e)
		{
			if (eventId == null || provider == null || e == null)
				throw new ArgumentNullException();
			lock (RaisedEvents)
				RaisedEvents.Add(new KeyValuePair<IRawElementProviderSimple, AutomationEventArgs>(provider, e));
		}

		public static void RaiseAutomationPropertyChangedEvent(IRawElementProviderSimple provider, AutomationPropertyChangedEventArgs e)
		{
			RaiseAutomationEvent(e?.EventId, provider, e);
		}

		/// <summary>
		/// In the library this gives UI Automation's own provider for the window. Here it is a
		/// HostProvider that answers only NativeWindowHandleProperty and gives no patterns.
		/// </summary>
		public static IRawElementProviderSimple HostProviderFromHandle(IntPtr hwnd)
		{
			if (hwnd == IntPtr.Zero)
				throw new ArgumentException("hwnd");
			return new HostProvider(hwnd);
		}

		/// <summary>
		/// Stores el as the root for hwnd, replacing any earlier one, and returns zero. The library
		/// returns the result a WM_GETOBJECT handler gives back to Windows.
		/// </summary>
		public static IntPtr ReturnRawElementProvider(IntPtr hwnd, IntPtr wParam, IntPtr lParam, IRawElementProviderSimple el)
		{
			lock (RootProviders)
				RootProviders[hwnd] = el;
			return IntPtr.Zero;
		}

		// The provider of a window itself: it only knows the window's handle.
		private sealed class HostProvider : IRawElementProviderSimple
		{
			private readonly IntPtr hwnd;

			public HostProvider(IntPtr hwnd)
			{
				this.hwnd = hwnd;
			}

			public ProviderOptions ProviderOptions
			{
				get { return ProviderOptions.ClientSideProvider; }
			}

			public object GetPatternProvider(int patternId)
			{
				return null;
			}

			public object GetPropertyValue(int propertyId)
			{
				return propertyId == AutomationElementIdentifiers.NativeWindowHandleProperty.Id ? (object)hwnd.ToInt32() : null;
			}

			public IRawElementProviderSimple HostRawElementProvider
			{
				get { return null; }
			}
		}
	}
}
