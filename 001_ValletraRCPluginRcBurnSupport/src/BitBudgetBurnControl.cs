/*
 * Displays how much of a disc a burn project will fill. The disc figures come either from media in
 * the selected drive or from a blank disc type picked in a popup. Engine media events, the drive
 * list's current-item change, project-type changes and the template's disc-type collection all
 * lead into RefreshDiscInfo. RefreshDiscInfo loads the inserted disc through LoadDiscInfo or falls
 * back to SelectDiscType with the last chosen type, and either way UpdateBitBudget turns the
 * private free and capacity fields into FillPercent, SpaceDisplayText and ShowError for the
 * template. Audio projects are measured in sectors shown as time, all others in KB. Inserted discs
 * are read only once SetDriveList has supplied a drive list, and disc types are looked up only
 * once the template's collection has supplied its XML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using System;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using System.Resources;
using RCEngineLib;
using System.Windows.Automation.Peers;
using Valletra.RCPlugin.RcBurnSupport;
using Sonic.PluginFramework;

namespace Valletra.RCPlugin.RcBurnSupport {
	/// <summary>
	/// This is the control that shows the disc, capacity fill level, and space needed/free for the Burn pane.
	/// </summary>
	public class BitBudgetBurnControl : Control {
		/// <summary>
		/// Engine taken from the plugin manager's RCEngine service in the constructor; it stays
		/// null in design mode.
		/// </summary>
		private EnginePx _EnginePx = null;
		/// <summary>
		/// Id of the disc type last passed to SelectDiscType while disc-type XML was present; it is
		/// reused whenever no usable disc is in the drive.
		/// </summary>
		private string _CurrentDiscTypeId = null;

		/// <summary>
		/// Disc-type XML received from the template's collection through coll_XmlSourceChanged,
		/// kept apart from the DiscTypeData property; SelectDiscType and the category lookup in
		/// LoadDiscInfo do nothing while it is null.
		/// </summary>
		private XmlNode _DiscTypeData = null;
		/// <summary>
		/// Supplied by SetDriveList; its selected drive decides which drive's media events and disc
		/// are shown.
		/// </summary>
		private DriveList _DriveList = null;
		/// <summary>
		/// Template part found in the Loaded handler; it stays null when the template lacks it, and
		/// ShowDiscTypeSelectorPanel then does nothing.
		/// </summary>
		Popup _DiscTypeSelector = null;

		/// <summary>
		/// The three disc-type lists inside the popup; only the Loaded handler assigns them, and
		/// only when the popup part exists.
		/// </summary>
		ListBox _CDList = null;
		ListBox _DVDList = null;
        ListBox _HDList = null;

		/// <summary>
		/// Same command object as TaskCommands.Burn; no binding for it is registered here, so it
		/// runs wherever routing finds one.
		/// </summary>
		public static RoutedCommand BurnCommand = PelvaNia.Framework.TaskCommands.Burn;
		/// <summary>
		/// Handled for every instance by the class command binding registered in the static
		/// constructor.
		/// </summary>
		public static RoutedCommand OpenMediaTypesCommand = new RoutedCommand("OpenMediaTypesCommand", typeof(BitBudgetBurnControl));

		#region DependencyProperties

		#region ProjectTypes Enum

		/// <summary>
		/// Audio is measured in sectors and the other two in KB; BBBC_DataLoaded also skips the
		/// special cases in LoadDiscInfo and keeps the disc's own free and used figures.
		/// </summary>
		public enum ProjectTypes { BBBC_Data, BBBC_DataLoaded, BBBC_Audio };

		/// <summary>
		/// Changing the value re-reads the disc, because LoadDiscInfo picks its branch by project
		/// type.
		/// </summary>
		public static DependencyProperty ProjectTypeProperty = DependencyProperty.Register("ProjectType",
			typeof(ProjectTypes), typeof(BitBudgetBurnControl), new PropertyMetadata(ProjectTypes.BBBC_Data, new PropertyChangedCallback(OnProjectTypeChanged)));

		public static readonly RoutedEvent ProjectTypeChangedEvent = EventManager.RegisterRoutedEvent("ProjectTypeChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<ProjectTypes>), typeof(BitBudgetBurnControl));

		public event RoutedPropertyChangedEventHandler<ProjectTypes> ProjectTypeChanged { add { AddHandler(ProjectTypeChangedEvent, value); } remove { RemoveHandler(ProjectTypeChangedEvent, value); } }

		private static void OnProjectTypeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {
			(obj as BitBudgetBurnControl).OnProjectTypeChanged((ProjectTypes)e.OldValue, (ProjectTypes)e.NewValue);
		}

		protected virtual void OnProjectTypeChanged(ProjectTypes oldValue, ProjectTypes newValue) {
			RoutedPropertyChangedEventArgs<ProjectTypes> args = new RoutedPropertyChangedEventArgs<ProjectTypes>(oldValue, newValue);
			args.RoutedEvent = BitBudgetBurnControl.ProjectTypeChangedEvent;
			RaiseEvent(args);
			// The refresh runs here as well, so it happens even when the value was set directly on
			// the dependency property or through a binding, which setting it again would replace.
			UpdateProjectTypeSettings();
		}

		public ProjectTypes ProjectType {
			get { return (ProjectTypes)GetValue(ProjectTypeProperty); }
			// The setter refreshes even when the value is unchanged. A change through SetValue
			// alone reaches the refresh by way of the changed callback.
			set { SetValue(ProjectTypeProperty, value); UpdateProjectTypeSettings(); }
		}
		#endregion ProjectType

		#region DiscTypeData

		/// <summary>
		/// The Loaded handler sets this from the disc-type resource; the control's own lookups use
		/// _DiscTypeData instead.
		/// </summary>
		public static DependencyProperty DiscTypeDataProperty = DependencyProperty.Register("DiscTypeData",
			typeof(XmlElement), typeof(BitBudgetBurnControl), new PropertyMetadata(null, new PropertyChangedCallback(OnDiscTypeDataChanged)));

		public static readonly RoutedEvent DiscTypeDataChangedEvent = EventManager.RegisterRoutedEvent("DiscTypeDataChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<XmlElement>), typeof(BitBudgetBurnControl));

		public event RoutedPropertyChangedEventHandler<XmlElement> DiscTypeDataChanged { add { AddHandler(DiscTypeDataChangedEvent, value); } remove { RemoveHandler(DiscTypeDataChangedEvent, value); } }

		private static void OnDiscTypeDataChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {
			(obj as BitBudgetBurnControl).OnDiscTypeDataChanged((XmlElement)e.OldValue, (XmlElement)e.NewValue);
		}

		protected virtual void OnDiscTypeDataChanged(XmlElement oldValue, XmlElement newValue) {
			RoutedPropertyChangedEventArgs<XmlElement> args = new RoutedPropertyChangedEventArgs<XmlElement>(oldValue, newValue);
			args.RoutedEvent = BitBudgetBurnControl.DiscTypeDataChangedEvent;
			RaiseEvent(args);
			// Writes back the value the property already holds, so WPF sees no change and the
			// callback does not run again.
			this.DiscTypeData = newValue;
		}

		public XmlElement DiscTypeData {
			get { return (XmlElement)GetValue(DiscTypeDataProperty); }
			set { SetValue(DiscTypeDataProperty, value); }
		}
		#endregion DiscTypeData

		#region CommandTarget

		public static DependencyProperty CommandTargetProperty = DependencyProperty.Register("CommandTarget",
			typeof(UIElement), typeof(BitBudgetBurnControl), new PropertyMetadata(null, new PropertyChangedCallback(OnCommandTargetChanged)));

		public static readonly RoutedEvent CommandTargetChangedEvent = EventManager.RegisterRoutedEvent("CommandTargetChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<UIElement>), typeof(BitBudgetBurnControl));

		public event RoutedPropertyChangedEventHandler<UIElement> CommandTargetChanged { add { AddHandler(CommandTargetChangedEvent, value); } remove { RemoveHandler(CommandTargetChangedEvent, value); } }

		private static void OnCommandTargetChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {
			(obj as BitBudgetBurnControl).OnCommandTargetChanged((UIElement)e.OldValue, (UIElement)e.NewValue);
		}

		protected virtual void OnCommandTargetChanged(UIElement oldValue, UIElement newValue) {
			RoutedPropertyChangedEventArgs<UIElement> args = new RoutedPropertyChangedEventArgs<UIElement>(oldValue, newValue);
			args.RoutedEvent = BitBudgetBurnControl.CommandTargetChangedEvent;
			RaiseEvent(args);
			this.CommandTarget = newValue;
		}

		public UIElement CommandTarget {
			get { return (UIElement)GetValue(CommandTargetProperty); }
			set { SetValue(CommandTargetProperty, value); }
		}
		#endregion CommandTarget

		#region MediaTypeBtnText

		/// <summary>
		/// Label for the media-type button, set from a category's displayName through
		/// DiscTypeSelectorTextConverter and emptied by ClearDiscInfo.
		/// </summary>
		public static DependencyProperty MediaTypeBtnTextProperty = DependencyProperty.Register("MediaTypeBtnText",
			typeof(String), typeof(BitBudgetBurnControl), new PropertyMetadata(String.Empty, new PropertyChangedCallback(OnMediaTypeBtnTextChanged)));

		public static readonly RoutedEvent MediaTypeBtnTextChangedEvent = EventManager.RegisterRoutedEvent("MediaTypeBtnTextChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<String>), typeof(BitBudgetBurnControl));

		public event RoutedPropertyChangedEventHandler<String> MediaTypeBtnTextChanged { add { AddHandler(MediaTypeBtnTextChangedEvent, value); } remove { RemoveHandler(MediaTypeBtnTextChangedEvent, value); } }

		private static void OnMediaTypeBtnTextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {
			(obj as BitBudgetBurnControl).OnMediaTypeBtnTextChanged((string)e.OldValue, (string)e.NewValue);
		}

		protected virtual void OnMediaTypeBtnTextChanged(String oldValue, String newValue) {
			RoutedPropertyChangedEventArgs<String> args = new RoutedPropertyChangedEventArgs<String>(oldValue, newValue);
			args.RoutedEvent = BitBudgetBurnControl.MediaTypeBtnTextChangedEvent;
			RaiseEvent(args);
			this.MediaTypeBtnText = newValue;
		}

		public String MediaTypeBtnText {
			get { return (String)GetValue(MediaTypeBtnTextProperty); }
            set { SetValue(MediaTypeBtnTextProperty, value); }
		}
		#endregion MediaTypeBtnText

		#region ProjectUsedKB

		/// <summary>
		/// Project size in KB; only non-audio projects compare it against the disc.
		/// </summary>
		public static DependencyProperty ProjectUsedKBProperty = DependencyProperty.Register("ProjectUsedKB",
			typeof(long), typeof(BitBudgetBurnControl), new PropertyMetadata((long)0, new PropertyChangedCallback(OnProjectUsedKBChanged)));

		public static readonly RoutedEvent ProjectUsedKBChangedEvent = EventManager.RegisterRoutedEvent("ProjectUsedKBChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<long>), typeof(BitBudgetBurnControl));

		public event RoutedPropertyChangedEventHandler<long> ProjectUsedKBChanged { add { AddHandler(ProjectUsedKBChangedEvent, value); } remove { RemoveHandler(ProjectUsedKBChangedEvent, value); } }

		private static void OnProjectUsedKBChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {
			(obj as BitBudgetBurnControl).OnProjectUsedKBChanged((long)e.OldValue, (long)e.NewValue);
		}

		protected virtual void OnProjectUsedKBChanged(long oldValue, long newValue) {
			RoutedPropertyChangedEventArgs<long> args = new RoutedPropertyChangedEventArgs<long>(oldValue, newValue);
			args.RoutedEvent = BitBudgetBurnControl.ProjectUsedKBChangedEvent;
			RaiseEvent(args);
			// Refreshing here makes the bit budget follow bound or styled changes as well, without
			// a local value that would replace the binding.
			UpdateBitBudget();
		}

		public long ProjectUsedKB {
			get { return (long)GetValue(ProjectUsedKBProperty); }
			// When the value changes, the callback has already refreshed, so this call repeats the
			// work; with an unchanged value it is the only refresh.
			set { SetValue(ProjectUsedKBProperty, value); UpdateBitBudget(); }
		}
		#endregion ProjectUsedKB

		#region ProjectUsedSectors

		/// <summary>
		/// Project size in sectors; only audio projects compare it against the disc, and the sector
		/// counts are shown as time.
		/// </summary>
		public static DependencyProperty ProjectUsedSectorsProperty = DependencyProperty.Register("ProjectUsedSectors",
			typeof(long), typeof(BitBudgetBurnControl), new PropertyMetadata((long)0, new PropertyChangedCallback(OnProjectUsedSectorsChanged)));

		public static readonly RoutedEvent ProjectUsedSectorsChangedEvent = EventManager.RegisterRoutedEvent("ProjectUsedSectorsChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<long>), typeof(BitBudgetBurnControl));

		public event RoutedPropertyChangedEventHandler<long> ProjectUsedSectorsChanged { add { AddHandler(ProjectUsedSectorsChangedEvent, value); } remove { RemoveHandler(ProjectUsedSectorsChangedEvent, value); } }

		private static void OnProjectUsedSectorsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {
			(obj as BitBudgetBurnControl).OnProjectUsedSectorsChanged((long)e.OldValue, (long)e.NewValue);
		}

		protected virtual void OnProjectUsedSectorsChanged(long oldValue, long newValue) {
			RoutedPropertyChangedEventArgs<long> args = new RoutedPropertyChangedEventArgs<long>(oldValue, newValue);
			args.RoutedEvent = BitBudgetBurnControl.ProjectUsedSectorsChangedEvent;
			RaiseEvent(args);
			UpdateBitBudget();
		}

		public long ProjectUsedSectors {
			get { return (long)GetValue(ProjectUsedSectorsProperty); }
			set { SetValue(ProjectUsedSectorsProperty, value); UpdateBitBudget(); }
		}
		#endregion ProjectUsedSectors

		#region DiscUsedKB

		/// <summary>
		/// Plain properties with no change notification; LoadDiscInfo fills them from the disc and
		/// ClearDiscInfo zeroes them.
		/// </summary>
		long _DiscUsedKB = 0;
		public long DiscUsedKB {
			get { return _DiscUsedKB; }
			set { _DiscUsedKB = value; }
		}
		#endregion DiscUsedKB

		#region DiscSectorsUsed

		long _DiscUsedSectors = 0;
		public long DiscUsedSectors {
			get { return _DiscUsedSectors; }
			set { _DiscUsedSectors = value; }
		}
		#endregion DiscSectorsUsed

		#region new Disc properties

		/// <summary>
		/// Free space and capacity in KB and sectors are what UpdateBitBudget measures the project
		/// against; they reach the template only through the computed properties.
		/// </summary>
		long _DiscFreeKB = 0;
		long DiscFreeKB {
			get { return _DiscFreeKB; }
			set { _DiscFreeKB = value; }
		}

		long _DiscFreeSectors = 0;
		long DiscFreeSectors {
			get { return _DiscFreeSectors; }
			set { _DiscFreeSectors = value; }
		}

		long _DiscCapacityKB = 0;
		long DiscCapacityKB {
			get { return _DiscCapacityKB; }
			set { _DiscCapacityKB = value; }
		}

		long _DiscCapacitySectors = 0;
		long DiscCapacitySectors {
			get { return _DiscCapacitySectors; }
			set { _DiscCapacitySectors = value; }
		}

		/// <summary>
		/// True only while LoadDiscInfo holds a valid disc it did not swap for a disc type; while
		/// true, OpenMediaTypesCommand leaves the popup closed.
		/// </summary>
		bool _HasDisc = false;
		public bool HasDisc {
			get { return _HasDisc; }
			set { _HasDisc = value; }
		}
		#endregion Disc properties

		#endregion DependencyProperties

		#region DependencyProperties for the Template binding

		/// <summary>
		/// Written only by UpdateBitBudget, which formats it from a resource string holding an
		/// amount and the capacity.
		/// </summary>
		public static readonly DependencyProperty SpaceDisplayTextProperty = DependencyProperty.Register("SpaceDisplayText", typeof(string), typeof(BitBudgetBurnControl), new PropertyMetadata(string.Empty));

		public string SpaceDisplayText {
			get { return (string)GetValue(BitBudgetBurnControl.SpaceDisplayTextProperty); }
			set { SetValue(BitBudgetBurnControl.SpaceDisplayTextProperty, value); }
		}

		/// <summary>
		/// Written only by UpdateBitBudget; it ranges from 0 to 100 and is a share of the free
		/// space, not of the whole capacity.
		/// </summary>
		public static readonly DependencyProperty FillPercentProperty = DependencyProperty.Register("FillPercent", typeof(double), typeof(BitBudgetBurnControl), new PropertyMetadata((double)0));

		public double FillPercent {
			get { return (double)GetValue(BitBudgetBurnControl.FillPercentProperty); }
			set { SetValue(BitBudgetBurnControl.FillPercentProperty, value); }
		}

		/// <summary>
		/// Reset to false at the start of every UpdateBitBudget and set again only when the project
		/// exceeds the free space.
		/// </summary>
		public static DependencyProperty ShowErrorProperty = DependencyProperty.Register("ShowError",
			typeof(bool), typeof(BitBudgetBurnControl), new PropertyMetadata(false, new PropertyChangedCallback(OnShowErrorChanged)));

		public static readonly RoutedEvent ShowErrorChangedEvent = EventManager.RegisterRoutedEvent("ShowErrorChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<bool>), typeof(BitBudgetBurnControl));

		public event RoutedPropertyChangedEventHandler<bool> ShowErrorChanged { add { AddHandler(ShowErrorChangedEvent, value); } remove { RemoveHandler(ShowErrorChangedEvent, value); } }

		private static void OnShowErrorChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {
			(obj as BitBudgetBurnControl).OnShowErrorChanged((bool)e.OldValue, (bool)e.NewValue);
		}

		/// <summary>
		/// Unlike some other properties, this does not set the value again, because ShowError has no
		/// side effects in its setter.
		/// </summary>
		protected virtual void OnShowErrorChanged(bool oldValue, bool newValue) {
			RoutedPropertyChangedEventArgs<bool> args = new RoutedPropertyChangedEventArgs<bool>(oldValue, newValue);
			args.RoutedEvent = BitBudgetBurnControl.ShowErrorChangedEvent;
			RaiseEvent(args);
		}

		/// <summary>
		/// If true, the error color scheme of the control is shown.
		/// </summary>
		public bool ShowError {
			get { return (bool)GetValue(BitBudgetBurnControl.ShowErrorProperty); }
			set { SetValue(BitBudgetBurnControl.ShowErrorProperty, value); }
		}

		#endregion

		/// <summary>
		/// The default style key makes the control pick up its template by type, and the class
		/// binding routes OpenMediaTypesCommand to the static handler for every instance.
		/// </summary>
		static BitBudgetBurnControl() {
			DefaultStyleKeyProperty.OverrideMetadata(typeof(BitBudgetBurnControl),
				new FrameworkPropertyMetadata(typeof(BitBudgetBurnControl)));

			CommandManager.RegisterClassCommandBinding(typeof(BitBudgetBurnControl),
				new CommandBinding(OpenMediaTypesCommand, OnOpenMediaTypesCommand));
		}

		/// <summary>
		/// Follows the RCEngine service's engine for discs coming and going. The disc types are handed
		/// to the template once the Loaded handler has hooked its parts.
		/// </summary>
		public BitBudgetBurnControl() {
			Loaded += new RoutedEventHandler(BitBudgetBurnControl_Loaded);
			Loaded += new RoutedEventHandler(BitBudgetBurnControl_LoadDiscTypes);
			// In design mode the plugin manager is skipped, so the engine stays null and no media
			// events are hooked.
			if (!DesignerProperties.GetIsInDesignMode(this)) {
				_EnginePx = PluginMgr.Current.ServiceList["RCEngine"].GetService(typeof(EnginePxClass)) as EnginePx;
				_EnginePx.OnNewMedia += new MediaEventHandler(_EnginePx_OnNewMedia);
				_EnginePx.OnNoMedia += new MediaEventHandler(_EnginePx_OnNoMedia);
			}
		}

		/// <summary>
		/// Runs after the Loaded handler attached before it, so the template parts are already
		/// hooked when the disc-type data is set.
		/// </summary>
		private void BitBudgetBurnControl_LoadDiscTypes(object sender, RoutedEventArgs e) {
			DiscTypeData = DiscTypes.DocumentElement;
		}

		/// <summary>
		/// Shared by all instances, and loaded from the manifest resource on first use.
		/// </summary>
		private static XmlDocument _DiscTypes;

		/// <summary>
		/// The blank disc types, read once from this assembly.
		/// </summary>
		private static XmlDocument DiscTypes {
			get {
				if (_DiscTypes == null) {
					_DiscTypes = new XmlDocument();
					// GetManifestResourceStream returns null when no resource has that name.
					_DiscTypes.Load(typeof(BitBudgetBurnControl).Assembly.GetManifestResourceStream("DiscTypes.xml"));
				}
				return _DiscTypes;
			}
		}

		/// <summary>
		/// The template must be applied before FindName can see the parts; each part is optional
		/// apart from the three lists, which are assumed to exist whenever the popup does.
		/// </summary>
		private void BitBudgetBurnControl_Loaded(object sender, RoutedEventArgs e) {
			if (!DesignerProperties.GetIsInDesignMode(this)) {
				_DiscTypeSelector = this.Template.FindName("PART_DiscTypeSelector", this) as Popup;
				if (_DiscTypeSelector != null) {
					_DiscTypeSelector.CustomPopupPlacementCallback = new CustomPopupPlacementCallback(DiscTypeSelectorPlacementCB);
					_CDList = this.Template.FindName("PART_CDList", this) as ListBox;
					_CDList.SelectionChanged += new SelectionChangedEventHandler(discType_SelectionChanged);
					_DVDList = this.Template.FindName("PART_DVDList", this) as ListBox;
					_DVDList.SelectionChanged += new SelectionChangedEventHandler(discType_SelectionChanged);
                    _HDList = this.Template.FindName("PART_HDList", this) as ListBox;
					_HDList.SelectionChanged += new SelectionChangedEventHandler(discType_SelectionChanged);
				}

				// The disc-type XML reaches _DiscTypeData only through this collection's
				// XmlSourceChanged event.
				DiscTypeCollection coll = this.Template.FindName("PART_DiscTypeCollection", this) as DiscTypeCollection;
				if (coll != null) {
					coll.XmlSourceChanged += new RoutedPropertyChangedEventHandler<object>(coll_XmlSourceChanged);
				}

				// Reads the current drive once the parts are ready, so a disc already in the drive
				// shows at load.
				UpdateProjectTypeSettings();
			}
		}

		/// <summary>
		/// Stores the new XML and reloads, so a disc type chosen before the XML arrived can now be
		/// looked up.
		/// </summary>
		public void coll_XmlSourceChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
			_DiscTypeData = (XmlNode)e.NewValue;
			RefreshDiscInfo(null);
		}

		/// <summary>
		/// Places the popup above its target with the popup's right edge on the target's centre.
		/// For example, a 200×120 popup over a target 40 wide gets the point (-180, -120).
		/// </summary>
		public static CustomPopupPlacement[] DiscTypeSelectorPlacementCB(Size popupSize, Size targetSize, Point offset) {
			CustomPopupPlacement[] ttplace = new CustomPopupPlacement[] { new CustomPopupPlacement() };
			double xpos = 0;
			double ypos = 0;

			xpos = ((-popupSize.Width) + (targetSize.Width / 2d));
			ypos = (-popupSize.Height);


			ttplace[0].Point = new Point(xpos, ypos);
			// With a vertical primary axis, WPF shifts the popup vertically when it does not fit
			// on screen.
			ttplace[0].PrimaryAxis = PopupPrimaryAxis.Vertical;

			return ttplace;
		}

		/// <summary>
		/// The popup opens only when no disc is in the drive, since an inserted disc already fixes
		/// the capacity.
		/// </summary>
		private static void OnOpenMediaTypesCommand(object sender, ExecutedRoutedEventArgs e) {
			BitBudgetBurnControl usc = sender as BitBudgetBurnControl;
			if (!usc.HasDisc)
				usc.ShowDiscTypeSelectorPanel(true);
		}

		/// <summary>
		/// The selected item is read before the lists are cleared. Clearing them raises
		/// SelectionChanged again with no selection, so those calls return at the null check.
		/// </summary>
		public void discType_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			XmlElement disc = (sender as ListBox).SelectedItem as XmlElement;

			if (disc != null) {
				// 'unselect' others
				if (_CDList != null && _DVDList != null && _HDList != null) {
					_CDList.SelectedIndex = -1;
					_DVDList.SelectedIndex = -1;
					_HDList.SelectedIndex = -1;
				}
				ShowDiscTypeSelectorPanel(false);
				// The selected element must carry an id attribute; it is looked up again as a
				// MediaType in SelectDiscType.
				SelectDiscType(disc.Attributes["id"].Value);
			}
		}

		/// <summary>
		/// Ignores drives other than the selected one, matched by index, and falls back to the last
		/// chosen disc type.
		/// </summary>
		private void _EnginePx_OnNoMedia(DrivePx drive) {
			if (_DriveList != null && drive != null) {
				DrivePx ourDrive = _DriveList.GetSelectedDrive();
				if (ourDrive != null && ourDrive.index == drive.index) {
					SelectDiscType(_CurrentDiscTypeId);
				}
			}
		}

		/// <summary>
		/// Every new-media event goes through RefreshDiscInfo, which itself ignores drives other
		/// than the selected one.
		/// </summary>
		private void _EnginePx_OnNewMedia(DrivePx drive) {
			RefreshDiscInfo(drive);
		}

		/// <summary>
		/// Resets every disc figure and HasDisc, so each loader starts from zero and an unknown
		/// type or missing disc shows zero capacity.
		/// </summary>
		private void ClearDiscInfo() {
			HasDisc = false;
			DiscFreeKB = 0;
			DiscFreeSectors = 0;
			DiscUsedKB = 0;
			DiscUsedSectors = 0;
			DiscCapacityKB = 0;
			DiscCapacitySectors = 0;
			MediaTypeBtnText = string.Empty;
		}

		/// <summary>
		/// Starts from cleared figures, so an invalid or null disc leaves HasDisc false and only
		/// the budget is refreshed.
		/// </summary>
		private void LoadDiscInfo(DiscPx disc) {

			ClearDiscInfo();

			if (disc != null && disc.Valid) {
				HasDisc = true;

				// Try to the correct disctype for the inserted disc
				string discTypeId = "";

				// A disc that reports more than one family takes the first match, in the order BD,
				// DVD, CD; BD maps to the "HD" category.
				if (disc.BD)
					discTypeId = "HD";
                else if (disc.DVD)
					discTypeId = "DVD";
				else if (disc.CD)
					discTypeId = "CD";

				if (discTypeId != string.Empty && _DiscTypeData != null) {
					String xpath = String.Format("/MediaTypes/MediaCategory[@id='{0}']", discTypeId);
					XmlNode node = _DiscTypeData.SelectSingleNode(xpath);
					if (node != null) {
						DiscTypeSelectorTextConverter dtstc = new DiscTypeSelectorTextConverter();
						MediaTypeBtnText = dtstc.Convert(node.Attributes["displayName"].Value, null, null, null) as string;
					}
				}

				// Capacity is the sum of the disc's free and used figures, worked out separately
				// in KB and in sectors.
				DiscCapacityKB = disc.FreeKB + disc.UsedKB;
				DiscCapacitySectors = disc.Free + disc.Used;

				// For data and audio projects a written disc that can't be erased can't take the
				// project, so the last chosen blank type is shown instead; this clears HasDisc.
				if ((ProjectType == ProjectTypes.BBBC_Data || ProjectType == ProjectTypes.BBBC_Audio) && !disc.Blank && !disc.Erasable) {
					SelectDiscType(_CurrentDiscTypeId);
				} else if (ProjectType == ProjectTypes.BBBC_Audio && (disc.PhysicalType == RCEngineLib.MediaPhysicalType.PreRecorded_DVDR || disc.PhysicalType == RCEngineLib.MediaPhysicalType.Recordable_DVDR)) {
					SelectDiscType("CD80");
				} else if ((ProjectType == ProjectTypes.BBBC_Audio || ProjectType == ProjectTypes.BBBC_Data) && !disc.Blank && disc.Erasable) {
					DiscFreeKB = DiscCapacityKB;
					DiscFreeSectors = DiscCapacitySectors;
					DiscUsedKB = 0;
					DiscUsedSectors = 0;
				} else {
					DiscFreeKB = disc.FreeKB;
					DiscFreeSectors = disc.Free;
					DiscUsedKB = disc.UsedKB;
					DiscUsedSectors = disc.Used;
				}

				// Since we have a disc in the drive, we don't need to select a type.
				if (HasDisc) {
					// The two branches that call SelectDiscType have cleared HasDisc, so the popup
					// is closed only when the inserted disc itself was kept.
					ShowDiscTypeSelectorPanel(false);
				}
			}
			// Runs on every path, including the invalid-disc case, so the display never keeps
			// stale figures.
			UpdateBitBudget();
		}

		/// <summary>
		/// Does nothing when the template had no popup part.
		/// </summary>
		public void ShowDiscTypeSelectorPanel(bool show) {
			if (_DiscTypeSelector != null) {
				_DiscTypeSelector.IsOpen = show;
			}
		}

		/// <summary>
		/// Clears first, so an unknown id or missing XML leaves zero capacity and an empty button
		/// label. The id is recorded only while XML is present, even if no type matches it.
		/// </summary>
		public void SelectDiscType(string discTypeId) {

			// Need to reset all the totals here
			ClearDiscInfo();

			if (_DiscTypeData != null) {
				_CurrentDiscTypeId = discTypeId;

				// Matches a MediaType with this id in any category, taking the first in document
				// order.
				String xpath = String.Format("/MediaTypes/MediaCategory/MediaType[@id='{0}']", discTypeId);
				XmlNode node = _DiscTypeData.SelectSingleNode(xpath);

				if (node != null) {
					// The capacity and capacitySectors attributes must exist and parse as 64-bit
					// integers. A blank type counts its whole capacity as free.
					DiscCapacityKB = Convert.ToInt64(node.Attributes["capacity"].Value);
					DiscCapacitySectors = Convert.ToInt64(node.Attributes["capacitySectors"].Value);
					DiscFreeKB = DiscCapacityKB;
					DiscFreeSectors = DiscCapacitySectors;

					// The button shows the category's name, not the single type's name.
					XmlNode parent = node.ParentNode;

					if (parent != null) {
						DiscTypeSelectorTextConverter dtstc = new DiscTypeSelectorTextConverter();
						MediaTypeBtnText = dtstc.Convert(parent.Attributes["displayName"].Value, null, null, null) as string;
					}
				}
			}
			UpdateBitBudget();
		}

		/// <summary>
		/// Picks sectors and time formatting for audio and KB for the rest. For example, 350000 KB
		/// used against 700000 KB free gives 50 percent, and the text shows the remaining 350000
		/// KB.
		/// </summary>
		private void UpdateBitBudget() {

			if (!DesignerProperties.GetIsInDesignMode(this)) {
				ShowError = false;

				// The two resource formats receive the amount first and the capacity second;
				// defFmt shows the capacity alone.
				string defFmt = "{0}";
				String fmtNoRemaining = this.TryFindResource("BurnSupport_FmtCapOver") as string;
				String fmtRemaining = this.TryFindResource("BurnSupport_FmtCapFree") as string;

				if (ProjectType == ProjectTypes.BBBC_Audio) {
					// An empty project, or a disc with no free space, shows no fill. With no free
					// space only the capacity is shown, and that is zero when nothing is loaded.
					if (ProjectUsedSectors <= 0 || DiscFreeSectors <= 0) {
						FillPercent = 0;
						if (DiscFreeSectors <= 0) {
							string cap = DiscTaskHelper.FormatTime(DiscCapacitySectors);
							SpaceDisplayText = String.Format(defFmt, cap);
						} else {
							string cap = DiscTaskHelper.FormatTime(DiscCapacitySectors);
							string free = DiscTaskHelper.FormatTime(DiscFreeSectors);
							SpaceDisplayText = String.Format(fmtRemaining, free, cap);
						}
					} else if (ProjectUsedSectors > DiscFreeSectors) {
						// we've overfilled, show error state
						FillPercent = 100;
						ShowError = true;
						string cap = DiscTaskHelper.FormatTime(DiscCapacitySectors);
						string remaining = DiscTaskHelper.FormatTime(ProjectUsedSectors - DiscFreeSectors);
						SpaceDisplayText = String.Format(fmtNoRemaining, remaining, cap);
					} else {
						// The percent is taken against the free space, so a partly used disc fills
						// faster than its capacity suggests.
						FillPercent = ((float)ProjectUsedSectors / (float)DiscFreeSectors) * 100d;
						string cap = DiscTaskHelper.FormatTime(DiscCapacitySectors);
						string free = DiscTaskHelper.FormatTime(DiscFreeSectors - ProjectUsedSectors);
						SpaceDisplayText = String.Format(fmtRemaining, free, cap);
					}
				} else {
					if (ProjectUsedKB <= 0 || DiscFreeKB <= 0) {
						FillPercent = 0;
						if (DiscFreeKB <= 0) {
							string cap = DiscTaskHelper.FormatKB(DiscCapacityKB);
							SpaceDisplayText = String.Format(defFmt, cap);
						} else {
							string cap = DiscTaskHelper.FormatKB(DiscCapacityKB);
							string free = DiscTaskHelper.FormatKB(DiscFreeKB);
							SpaceDisplayText = String.Format(fmtRemaining, free, cap);
						}
					} else if (ProjectUsedKB > DiscFreeKB) {
						// we've overfilled, show error state
						FillPercent = 100;
						ShowError = true;
						string cap = DiscTaskHelper.FormatKB(DiscCapacityKB);
						string remaining = DiscTaskHelper.FormatKB(ProjectUsedKB - DiscFreeKB);
						SpaceDisplayText = String.Format(fmtNoRemaining, remaining, cap);
					} else {
						FillPercent = ((float)ProjectUsedKB / (float)DiscFreeKB) * 100d;
						string cap = DiscTaskHelper.FormatKB(DiscCapacityKB);
						string free = DiscTaskHelper.FormatKB(DiscFreeKB - ProjectUsedKB);
						SpaceDisplayText = String.Format(fmtRemaining, free, cap);
					}
				}
			}
		}

		/// <summary>
		/// Moves the CurrentChanged handler from the old list's view to the new one, so only one
		/// list drives refreshes; passing null detaches and leaves only disc types.
		/// </summary>
		public void SetDriveList(DriveList driveList) {
			if (_DriveList != null && _DriveList.View != null) {
				_DriveList.View.CurrentChanged -= _DriveList_CurrentChanged;
			}
			_DriveList = driveList;
			if (_DriveList != null && _DriveList.View != null) {
				_DriveList.View.CurrentChanged += _DriveList_CurrentChanged;
			}

			// Reloads right away, so the new list's selected drive shows at once.
			RefreshDiscInfo(null);
		}

		private void _DriveList_CurrentChanged(object sender, EventArgs e) {
			RefreshDiscInfo(null);
		}

		/// <summary>
		/// A null drive means the selected drive. Otherwise the disc is read only when the given
		/// drive matches the selected one by index.
		/// </summary>
		private void RefreshDiscInfo(DrivePx drive) {

			// Clears before the match test, so when the drive doesn't match, the chosen disc type
			// is shown in place of any earlier disc.
			ClearDiscInfo();

			if (_DriveList != null) {
				DrivePx ourDrive = _DriveList.GetSelectedDrive();
				DrivePx changedDrive = drive;

				if (drive == null) {
					changedDrive = ourDrive;
				}

				if (ourDrive != null && changedDrive != null && ourDrive.index == changedDrive.index) {
					DiscPx disc = changedDrive.get_Disc(RCEngineLib.DiscInfoType.piDiscPx);
					LoadDiscInfo(disc);
				}
			}

			// No drive list, no matching drive or no valid disc all end here, showing the last
			// chosen type.
			if (!HasDisc) {
				SelectDiscType(_CurrentDiscTypeId);
			}
		}

		/// <summary>
		/// Skipped in design mode, where there is no engine or drive list to read.
		/// </summary>
		private void UpdateProjectTypeSettings() {
			if (!DesignerProperties.GetIsInDesignMode(this)) {
				RefreshDiscInfo(null);
			}
		}

	}
}
