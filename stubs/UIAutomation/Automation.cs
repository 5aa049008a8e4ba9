// Stand-in for UI Automation's types (System.Windows.Automation and .Text), Windows' accessibility API,
// which Mono does not have. Only the identifiers, event arguments and enums IxlaRelOpenGLUI uses.
// Identifiers are told apart by Id: patterns 10000+, events 20000+, properties 30000+,
// text attributes 40000+, control types 50000+.
using System;

namespace System.Windows.Automation
{
	/// <summary>
	/// Carries only Id; the library's AutomationIdentifier also has a ProgrammaticName and
	/// implements IComparable, which this stub lacks.
	/// </summary>
	public class AutomationIdentifier
	{
		internal AutomationIdentifier(int id)
		{
			Id = id;
		}

		public int Id { get; }
	}

	/// <summary>
	/// No LookupById, which the library offers to turn an id back into the registered instance;
	/// here nothing is registered.
	/// </summary>
	public sealed class AutomationProperty : AutomationIdentifier
	{
		internal AutomationProperty(int id) : base(id) { }
	}

	public sealed class AutomationEvent : AutomationIdentifier
	{
		internal AutomationEvent(int id) : base(id) { }
	}

	public sealed class AutomationPattern : AutomationIdentifier
	{
		internal AutomationPattern(int id) : base(id) { }
	}

	public sealed class AutomationTextAttribute : AutomationIdentifier
	{
		internal AutomationTextAttribute(int id) : base(id) { }
	}

	/// <summary>
	/// Only the listed control types exist. Unlike the library's ControlType, there is no
	/// LookupById, ProgrammaticName or LocalizedControlType, and types such as Text or Hyperlink
	/// can't be named.
	/// </summary>
	public sealed class ControlType : AutomationIdentifier
	{
		private ControlType(int id) : base(id) { }

		public static readonly ControlType Button = new ControlType(50000);
		public static readonly ControlType Calendar = new ControlType(50001);
		public static readonly ControlType CheckBox = new ControlType(50002);
		public static readonly ControlType ComboBox = new ControlType(50003);
		public static readonly ControlType Edit = new ControlType(50004);
		public static readonly ControlType Image = new ControlType(50006);
		public static readonly ControlType ListItem = new ControlType(50007);
		public static readonly ControlType List = new ControlType(50008);
		public static readonly ControlType Menu = new ControlType(50009);
		public static readonly ControlType MenuBar = new ControlType(50010);
		public static readonly ControlType MenuItem = new ControlType(50011);
		public static readonly ControlType ProgressBar = new ControlType(50012);
		public static readonly ControlType RadioButton = new ControlType(50013);
		public static readonly ControlType Slider = new ControlType(50015);
		public static readonly ControlType Tree = new ControlType(50023);
		public static readonly ControlType TreeItem = new ControlType(50024);
		public static readonly ControlType Custom = new ControlType(50025);
		public static readonly ControlType Group = new ControlType(50026);
		public static readonly ControlType Document = new ControlType(50030);
		public static readonly ControlType Window = new ControlType(50032);
	}

	public class AutomationEventArgs : EventArgs
	{
		public AutomationEventArgs(AutomationEvent eventId)
		{
			EventId = eventId;
		}

		public AutomationEvent EventId { get; }
	}

	public sealed class AutomationPropertyChangedEventArgs : AutomationEventArgs
	{
		public AutomationPropertyChangedEventArgs(AutomationProperty property, object oldValue, object newValue)
			: base(AutomationElementIdentifiers.AutomationPropertyChangedEvent)
		{
			Property = property;
			OldValue = oldValue;
			NewValue = newValue;
		}

		public AutomationProperty Property { get; }
		public object OldValue { get; }
		public object NewValue { get; }
	}

	public class ElementNotAvailableException : InvalidOperationException
	{
		public ElementNotAvailableException() : base("The element is not available.") { }
	}

	/// <summary>
	/// Holds only some of the library's element properties and events; others, such as
	/// HelpTextProperty or ProcessIdProperty, are absent.
	/// </summary>
	public static class AutomationElementIdentifiers
	{
		public static readonly object NotSupported = new object();

		public static readonly AutomationEvent AutomationPropertyChangedEvent = new AutomationEvent(20004);
		public static readonly AutomationEvent AutomationFocusChangedEvent = new AutomationEvent(20005);
		public static readonly AutomationEvent LayoutInvalidatedEvent = new AutomationEvent(20008);
		public static readonly AutomationEvent StructureChangedEvent = new AutomationEvent(20002);

		public static readonly AutomationProperty BoundingRectangleProperty = new AutomationProperty(30001);
		public static readonly AutomationProperty ControlTypeProperty = new AutomationProperty(30003);
		public static readonly AutomationProperty NameProperty = new AutomationProperty(30005);
		public static readonly AutomationProperty HasKeyboardFocusProperty = new AutomationProperty(30008);
		public static readonly AutomationProperty IsKeyboardFocusableProperty = new AutomationProperty(30009);
		public static readonly AutomationProperty IsEnabledProperty = new AutomationProperty(30010);
		public static readonly AutomationProperty AutomationIdProperty = new AutomationProperty(30011);
		public static readonly AutomationProperty ClassNameProperty = new AutomationProperty(30012);
		public static readonly AutomationProperty IsControlElementProperty = new AutomationProperty(30016);
		public static readonly AutomationProperty IsContentElementProperty = new AutomationProperty(30017);
		public static readonly AutomationProperty IsPasswordProperty = new AutomationProperty(30019);
		public static readonly AutomationProperty NativeWindowHandleProperty = new AutomationProperty(30020);
		public static readonly AutomationProperty IsOffscreenProperty = new AutomationProperty(30022);
		public static readonly AutomationProperty IsExpandCollapsePatternAvailableProperty = new AutomationProperty(30028);
		public static readonly AutomationProperty IsRangeValuePatternAvailableProperty = new AutomationProperty(30033);
		public static readonly AutomationProperty IsScrollPatternAvailableProperty = new AutomationProperty(30034);
		public static readonly AutomationProperty IsSelectionItemPatternAvailableProperty = new AutomationProperty(30036);
		public static readonly AutomationProperty IsSelectionPatternAvailableProperty = new AutomationProperty(30037);
		public static readonly AutomationProperty IsValuePatternAvailableProperty = new AutomationProperty(30043);
	}

	public static class InvokePatternIdentifiers
	{
		public static readonly AutomationPattern Pattern = new AutomationPattern(10000);
		public static readonly AutomationEvent InvokedEvent = new AutomationEvent(20009);
	}

	public static class SelectionPatternIdentifiers
	{
		public static readonly AutomationPattern Pattern = new AutomationPattern(10001);
	}

	public static class ValuePatternIdentifiers
	{
		public static readonly AutomationPattern Pattern = new AutomationPattern(10002);
	}

	public static class RangeValuePatternIdentifiers
	{
		public static readonly AutomationPattern Pattern = new AutomationPattern(10003);
	}

	public static class ScrollPatternIdentifiers
	{
		public static readonly AutomationPattern Pattern = new AutomationPattern(10004);
		public static readonly AutomationProperty HorizontalScrollPercentProperty = new AutomationProperty(30053);
		public static readonly AutomationProperty VerticalScrollPercentProperty = new AutomationProperty(30056);
	}

	public static class ExpandCollapsePatternIdentifiers
	{
		public static readonly AutomationPattern Pattern = new AutomationPattern(10005);
	}

	public static class SelectionItemPatternIdentifiers
	{
		public static readonly AutomationPattern Pattern = new AutomationPattern(10010);
		public static readonly AutomationEvent ElementRemovedFromSelectionEvent = new AutomationEvent(20011);
		public static readonly AutomationEvent ElementSelectedEvent = new AutomationEvent(20012);
	}

	public static class TextPatternIdentifiers
	{
		public static readonly AutomationPattern Pattern = new AutomationPattern(10014);
		public static readonly AutomationEvent TextSelectionChangedEvent = new AutomationEvent(20014);
		public static readonly AutomationEvent TextChangedEvent = new AutomationEvent(20015);
		public static readonly AutomationTextAttribute BackgroundColorAttribute = new AutomationTextAttribute(40001);
		public static readonly AutomationTextAttribute FontNameAttribute = new AutomationTextAttribute(40005);
		public static readonly AutomationTextAttribute FontSizeAttribute = new AutomationTextAttribute(40006);
		public static readonly AutomationTextAttribute ForegroundColorAttribute = new AutomationTextAttribute(40008);
	}

	public static class TogglePatternIdentifiers
	{
		public static readonly AutomationPattern Pattern = new AutomationPattern(10015);
		public static readonly AutomationProperty ToggleStateProperty = new AutomationProperty(30086);
	}

	public enum ToggleState
	{
		Off = 0,
		On = 1,
		Indeterminate = 2
	}

	public enum ExpandCollapseState
	{
		Collapsed = 0,
		Expanded = 1,
		PartiallyExpanded = 2,
		LeafNode = 3
	}

	public enum ScrollAmount
	{
		LargeDecrement = 0,
		SmallDecrement = 1,
		NoAmount = 2,
		LargeIncrement = 3,
		SmallIncrement = 4
	}

	public enum SupportedTextSelection
	{
		None = 0,
		Single = 1,
		Multiple = 2
	}
}

namespace System.Windows.Automation.Text
{
	public enum TextUnit
	{
		Character = 0,
		Format = 1,
		Word = 2,
		Line = 3,
		Paragraph = 4,
		Page = 5,
		Document = 6
	}

	public enum TextPatternRangeEndpoint
	{
		Start = 0,
		End = 1
	}
}
