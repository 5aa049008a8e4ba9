/*
 * Gives the UI code named, typed access to resources in the assembly that contains FNRes: shader
 * asset files, icon and general bitmaps, localized labels, and the spelled-out numbers one to
 * ninety-nine. One shared FNResLoader, built once from a fixed name and this assembly, backs every
 * accessor. Each property in the nested Files, Icon, Image, Str and Numbers classes is a getter
 * that passes one hard-coded key to GetAssetFile, GetImage or GetString each time it is read.
 * Nothing is stored here, so caching, missing-key handling and language choice are all up to the
 * loader. Callers need no setup call before reading a property.
 */
using IxlaRel.OpenGL.Res;

namespace IxlaRel.OpenGL.UI
{
	/// <summary>
	/// This class makes it easier to access resources in the EltaRix assembly.
	/// </summary>
	public static class FNRes
	{
		#region Public static properties

		/// <summary>
		/// Every nested class reads this one field. The readonly modifier stops it from being
		/// reassigned, but because it is public, outside code can also call the same loader
		/// directly. As a static field initializer, it runs during FNRes type initialization, which
		/// happens before the first read of Loader, including reads from the nested classes. If the
		/// FNResLoader constructor throws, the runtime wraps the error in a
		/// TypeInitializationException, and FNRes stays unusable for the rest of the process.
		/// typeof(FNRes).Assembly ties lookups to the assembly that compiles this file, not to the
		/// calling assembly.
		/// </summary>
		public static readonly FNResLoader Loader = new FNResLoader("LORSARA", typeof(FNRes).Assembly);

		/// <summary>
		/// This class is a convenience class for accessing general file names.
		/// </summary>
		public static class Files
		{
			/// <summary>
			/// This property returns <c>color.frag</c>.
			/// </summary>
			public static string ColorFragmentShader
				{ get { return Loader.GetAssetFile("color.frag"); } }

			/// <summary>
			/// This property returns <c>color.vert</c>.
			/// </summary>
			public static string ColorVertexShader
				{ get { return Loader.GetAssetFile("color.vert"); } }

			/// <summary>
			/// This property returns <c>image.frag</c>.
			/// </summary>
			public static string ImageFragmentShader
				{ get { return Loader.GetAssetFile("image.frag"); } }

			/// <summary>
			/// This property returns <c>image.vert</c>.
			/// </summary>
			public static string ImageVertexShader
				{ get { return Loader.GetAssetFile("image.vert"); } }

			/// <summary>
			/// This property returns <c>text.frag</c>.
			/// </summary>
			public static string TextFragmentShader
				{ get { return Loader.GetAssetFile("text.frag"); } }

			/// <summary>
			/// This property returns <c>text.vert</c>.
			/// </summary>
			public static string TextVertexShader
				{ get { return Loader.GetAssetFile("text.vert"); } }

			/// <summary>
			/// This property returns <c>color-np.frag</c>.
			/// </summary>
			public static string ColorFragmentShaderNP
				{ get { return Loader.GetAssetFile("color-np.frag"); } }

			/// <summary>
			/// This property returns <c>color-np.vert</c>.
			/// </summary>
			public static string ColorVertexShaderNP
				{ get { return Loader.GetAssetFile("color-np.vert"); } }

			/// <summary>
			/// This property returns <c>image-np.frag</c>.
			/// </summary>
			public static string ImageFragmentShaderNP
				{ get { return Loader.GetAssetFile("image-np.frag"); } }

			/// <summary>
			/// This property returns <c>image-np.vert</c>.
			/// </summary>
			public static string ImageVertexShaderNP
				{ get { return Loader.GetAssetFile("image-np.vert"); } }

			/// <summary>
			/// This property returns <c>text-np.frag</c>.
			/// </summary>
			public static string TextFragmentShaderNP
				{ get { return Loader.GetAssetFile("text-np.frag"); } }

			/// <summary>
			/// This property returns <c>text-np.vert</c>.
			/// </summary>
			public static string TextVertexShaderNP
				{ get { return Loader.GetAssetFile("text-np.vert"); } }
		}

		/// <summary>
		/// This class is a convenience class for accessing icon images.
		/// </summary>
		public static class Icon
		{
			/// <summary>
			/// Icon keys all start with fn_icon_, and GetImage is called again on every read. Code
			/// that compares bitmaps should keep the FNBitmap it got rather than assume two reads
			/// return the same object, since only the loader decides that.
			/// </summary>
			public static FNBitmap Check
				{ get { return Loader.GetImage("fn_icon_check"); } }

			/// <summary>
			/// Most icons come in pairs, where the disabled key adds _disabled to the enabled key;
			/// for example, fn_icon_check becomes fn_icon_check_disabled. The white icons further
			/// down have no disabled counterpart.
			/// </summary>
			public static FNBitmap CheckDisabled
				{ get { return Loader.GetImage("fn_icon_check_disabled"); } }

			/// <summary>
			/// The regular checkbox set has check, empty, minus, plus and x states, each enabled
			/// and disabled, which gives ten keys under fn_icon_checkbox_.
			/// </summary>
			public static FNBitmap CheckboxCheck
				{ get { return Loader.GetImage("fn_icon_checkbox_check"); } }

			public static FNBitmap CheckboxCheckDisabled
				{ get { return Loader.GetImage("fn_icon_checkbox_check_disabled"); } }

			public static FNBitmap CheckboxEmpty
				{ get { return Loader.GetImage("fn_icon_checkbox_empty"); } }

			public static FNBitmap CheckboxEmptyDisabled
				{ get { return Loader.GetImage("fn_icon_checkbox_empty_disabled"); } }

			public static FNBitmap CheckboxMinus
				{ get { return Loader.GetImage("fn_icon_checkbox_minus"); } }

			public static FNBitmap CheckboxMinusDisabled
				{ get { return Loader.GetImage("fn_icon_checkbox_minus_disabled"); } }

			public static FNBitmap CheckboxPlus
				{ get { return Loader.GetImage("fn_icon_checkbox_plus"); } }

			public static FNBitmap CheckboxPlusDisabled
				{ get { return Loader.GetImage("fn_icon_checkbox_plus_disabled"); } }

			/// <summary>
			/// Property names put White after Checkbox, but the keys put white first
			/// (fn_icon_white_checkbox_check), so search by the key form when looking for the image
			/// asset.
			/// </summary>
			public static FNBitmap CheckboxWhiteCheck
				{ get { return Loader.GetImage("fn_icon_white_checkbox_check"); } }

			public static FNBitmap CheckboxWhiteEmpty
				{ get { return Loader.GetImage("fn_icon_white_checkbox_empty"); } }

			public static FNBitmap CheckboxWhitePlus
				{ get { return Loader.GetImage("fn_icon_white_checkbox_plus"); } }

			/// <summary>
			/// The white checkbox set has check, empty, plus and x, but no minus state and no
			/// disabled variants, unlike the regular checkbox set.
			/// </summary>
			public static FNBitmap CheckboxWhiteX
				{ get { return Loader.GetImage("fn_icon_white_checkbox_x"); } }

			/// <summary>
			/// This is declared after the white variants, yet it belongs to the regular set: its
			/// keys follow the fn_icon_checkbox_ pattern and it has a disabled form.
			/// </summary>
			public static FNBitmap CheckboxX
				{ get { return Loader.GetImage("fn_icon_checkbox_x"); } }

			public static FNBitmap CheckboxXDisabled
				{ get { return Loader.GetImage("fn_icon_checkbox_x_disabled"); } }

			/// <summary>
			/// Chevron and its disabled form pair with WhiteChevron further down, which has no
			/// disabled form.
			/// </summary>
			public static FNBitmap Chevron
				{ get { return Loader.GetImage("fn_icon_chevron"); } }

			public static FNBitmap ChevronDisabled
				{ get { return Loader.GetImage("fn_icon_chevron_disabled"); } }

			/// <summary>
			/// Icon.Copy returns a bitmap, while Str.Copy returns a label. They share only the
			/// name; the keys (fn_icon_copy and FN_STR_COPY) and the lookup methods are separate.
			/// </summary>
			public static FNBitmap Copy
				{ get { return Loader.GetImage("fn_icon_copy"); } }

			public static FNBitmap CopyDisabled
				{ get { return Loader.GetImage("fn_icon_copy_disabled"); } }

			/// <summary>
			/// Edit reads the pencil image, so the property name and the key differ:
			/// fn_icon_pencil, and fn_icon_pencil_disabled for EditDisabled.
			/// </summary>
			public static FNBitmap Edit
				{ get { return Loader.GetImage("fn_icon_pencil"); } }

			public static FNBitmap EditDisabled
				{ get { return Loader.GetImage("fn_icon_pencil_disabled"); } }

			/// <summary>
			/// Left, LeftLeft, Right and RightRight each have a disabled variant. The doubled names
			/// map to keys with the word repeated, for example fn_icon_left_left.
			/// </summary>
			public static FNBitmap Left
				{ get { return Loader.GetImage("fn_icon_left"); } }

			public static FNBitmap LeftDisabled
				{ get { return Loader.GetImage("fn_icon_left_disabled"); } }

			public static FNBitmap LeftLeft
				{ get { return Loader.GetImage("fn_icon_left_left"); } }

			public static FNBitmap LeftLeftDisabled
				{ get { return Loader.GetImage("fn_icon_left_left_disabled"); } }

			/// <summary>
			/// Minus and Plus are standalone icons with keys fn_icon_minus and fn_icon_plus,
			/// separate from the checkbox minus and plus states above.
			/// </summary>
			public static FNBitmap Minus
				{ get { return Loader.GetImage("fn_icon_minus"); } }

			public static FNBitmap MinusDisabled
				{ get { return Loader.GetImage("fn_icon_minus_disabled"); } }

			public static FNBitmap Plus
				{ get { return Loader.GetImage("fn_icon_plus"); } }

			public static FNBitmap PlusDisabled
				{ get { return Loader.GetImage("fn_icon_plus_disabled"); } }

			/// <summary>
			/// The radio icon has four keys: unselected and selected, each enabled or disabled. In
			/// the selected disabled key, selected comes before disabled:
			/// fn_icon_radio_selected_disabled.
			/// </summary>
			public static FNBitmap Radio
				{ get { return Loader.GetImage("fn_icon_radio"); } }

			public static FNBitmap RadioDisabled
				{ get { return Loader.GetImage("fn_icon_radio_disabled"); } }

			public static FNBitmap RadioSelected
				{ get { return Loader.GetImage("fn_icon_radio_selected"); } }

			public static FNBitmap RadioSelectedDisabled
				{ get { return Loader.GetImage("fn_icon_radio_selected_disabled"); } }

			public static FNBitmap Right
				{ get { return Loader.GetImage("fn_icon_right"); } }

			public static FNBitmap RightDisabled
				{ get { return Loader.GetImage("fn_icon_right_disabled"); } }

			public static FNBitmap RightRight
				{ get { return Loader.GetImage("fn_icon_right_right"); } }

			public static FNBitmap RightRightDisabled
				{ get { return Loader.GetImage("fn_icon_right_right_disabled"); } }

			public static FNBitmap Settings
				{ get { return Loader.GetImage("fn_icon_settings"); } }

			public static FNBitmap SettingsDisabled
				{ get { return Loader.GetImage("fn_icon_settings_disabled"); } }

			public static FNBitmap Trash
				{ get { return Loader.GetImage("fn_icon_trash"); } }

			public static FNBitmap TrashDisabled
				{ get { return Loader.GetImage("fn_icon_trash_disabled"); } }

			public static FNBitmap UpDown
				{ get { return Loader.GetImage("fn_icon_up_down"); } }

			public static FNBitmap UpDownDisabled
				{ get { return Loader.GetImage("fn_icon_up_down_disabled"); } }

			/// <summary>
			/// This white check uses a different key from the white checkbox check above:
			/// fn_icon_white_check versus fn_icon_white_checkbox_check.
			/// </summary>
			public static FNBitmap WhiteCheck
				{ get { return Loader.GetImage("fn_icon_white_check"); } }

			public static FNBitmap WhiteChevron
				{ get { return Loader.GetImage("fn_icon_white_chevron"); } }

			/// <summary>
			/// Like Edit, the white edit icon reads a pencil key, here fn_icon_white_pencil.
			/// </summary>
			public static FNBitmap WhiteEdit
				{ get { return Loader.GetImage("fn_icon_white_pencil"); } }

			public static FNBitmap WhitePlus
				{ get { return Loader.GetImage("fn_icon_white_plus"); } }

			public static FNBitmap WhiteX
				{ get { return Loader.GetImage("fn_icon_white_x"); } }

			/// <summary>
			/// X and XDisabled are the last icons. Their keys, fn_icon_x and fn_icon_x_disabled,
			/// are separate from the checkbox x keys.
			/// </summary>
			public static FNBitmap X
				{ get { return Loader.GetImage("fn_icon_x"); } }

			public static FNBitmap XDisabled
				{ get { return Loader.GetImage("fn_icon_x_disabled"); } }
		}

		/// <summary>
		/// This class is a convenience class for accessing general images.
		/// </summary>
		public static class Image
		{
			/// <summary>
			/// General image keys use only the fn_ prefix, with no icon segment. The three anchor
			/// images (center, left and right) have no disabled variants.
			/// </summary>
			public static FNBitmap AnchorCenter
				{ get { return Loader.GetImage("fn_anchor_center"); } }

			public static FNBitmap AnchorLeft
				{ get { return Loader.GetImage("fn_anchor_left"); } }

			public static FNBitmap AnchorRight
				{ get { return Loader.GetImage("fn_anchor_right"); } }

			public static FNBitmap Badge
				{ get { return Loader.GetImage("fn_badge"); } }

			public static FNBitmap Bar
				{ get { return Loader.GetImage("fn_bar"); } }

			public static FNBitmap Bullet
				{ get { return Loader.GetImage("fn_bullet"); } }

			/// <summary>
			/// Full-size buttons come in blue, green and red, each with a pressed key ending in
			/// _pressed. All three share the single ButtonDisabled key, which has no colour in it,
			/// so a disabled button gets the same image whatever its enabled colour.
			/// </summary>
			public static FNBitmap ButtonBlue
				{ get { return Loader.GetImage("fn_button_blue"); } }

			public static FNBitmap ButtonBluePressed
				{ get { return Loader.GetImage("fn_button_blue_pressed"); } }

			public static FNBitmap ButtonDisabled
				{ get { return Loader.GetImage("fn_button_disabled"); } }

			public static FNBitmap ButtonGreen
				{ get { return Loader.GetImage("fn_button_green"); } }

			public static FNBitmap ButtonGreenPressed
				{ get { return Loader.GetImage("fn_button_green_pressed"); } }

			public static FNBitmap ButtonRed
				{ get { return Loader.GetImage("fn_button_red"); } }

			public static FNBitmap ButtonRedPressed
				{ get { return Loader.GetImage("fn_button_red_pressed"); } }

			/// <summary>
			/// Horizontal segment keys are built as fn_hsegment_, then on or off, then left, middle
			/// or right, then an optional _disabled, giving twelve keys. For example,
			/// HorizontalSegmentOnMiddleDisabled reads fn_hsegment_on_middle_disabled.
			/// </summary>
			public static FNBitmap HorizontalSegmentOffLeft
				{ get { return Loader.GetImage("fn_hsegment_off_left"); } }

			public static FNBitmap HorizontalSegmentOffLeftDisabled
				{ get { return Loader.GetImage("fn_hsegment_off_left_disabled"); } }

			public static FNBitmap HorizontalSegmentOffMiddle
				{ get { return Loader.GetImage("fn_hsegment_off_middle"); } }

			public static FNBitmap HorizontalSegmentOffMiddleDisabled
				{ get { return Loader.GetImage("fn_hsegment_off_middle_disabled"); } }

			public static FNBitmap HorizontalSegmentOffRight
				{ get { return Loader.GetImage("fn_hsegment_off_right"); } }

			public static FNBitmap HorizontalSegmentOffRightDisabled
				{ get { return Loader.GetImage("fn_hsegment_off_right_disabled"); } }

			public static FNBitmap HorizontalSegmentOnLeft
				{ get { return Loader.GetImage("fn_hsegment_on_left"); } }

			public static FNBitmap HorizontalSegmentOnLeftDisabled
				{ get { return Loader.GetImage("fn_hsegment_on_left_disabled"); } }

			public static FNBitmap HorizontalSegmentOnMiddle
				{ get { return Loader.GetImage("fn_hsegment_on_middle"); } }

			public static FNBitmap HorizontalSegmentOnMiddleDisabled
				{ get { return Loader.GetImage("fn_hsegment_on_middle_disabled"); } }

			public static FNBitmap HorizontalSegmentOnRight
				{ get { return Loader.GetImage("fn_hsegment_on_right"); } }

			public static FNBitmap HorizontalSegmentOnRightDisabled
				{ get { return Loader.GetImage("fn_hsegment_on_right_disabled"); } }

			/// <summary>
			/// Horizontal slider images are fill and track, each with a disabled form. There is no
			/// horizontal thumb key here; SliderThumb below has no direction in its key.
			/// </summary>
			public static FNBitmap HorizontalSliderFill
				{ get { return Loader.GetImage("fn_hslider_fill"); } }

			public static FNBitmap HorizontalSliderFillDisabled
				{ get { return Loader.GetImage("fn_hslider_fill_disabled"); } }

			public static FNBitmap HorizontalSliderTrack
				{ get { return Loader.GetImage("fn_hslider_track"); } }

			public static FNBitmap HorizontalSliderTrackDisabled
				{ get { return Loader.GetImage("fn_hslider_track_disabled"); } }

			/// <summary>
			/// MenuCheck uses its own key, fn_menu_check, apart from Icon.Check, and has its own
			/// disabled form.
			/// </summary>
			public static FNBitmap MenuCheck
				{ get { return Loader.GetImage("fn_menu_check"); } }

			public static FNBitmap MenuCheckDisabled
				{ get { return Loader.GetImage("fn_menu_check_disabled"); } }

			/// <summary>
			/// The popup background has a single key, with no disabled or pressed variant.
			/// </summary>
			public static FNBitmap PopupBackground
				{ get { return Loader.GetImage("fn_popup_background"); } }

			/// <summary>
			/// Progress bar images are empty and full, each with a disabled form, giving four keys
			/// under fn_progress_bar_.
			/// </summary>
			public static FNBitmap ProgressBarEmpty
				{ get { return Loader.GetImage("fn_progress_bar_empty"); } }

			public static FNBitmap ProgressBarEmptyDisabled
				{ get { return Loader.GetImage("fn_progress_bar_empty_disabled"); } }

			public static FNBitmap ProgressBarFull
				{ get { return Loader.GetImage("fn_progress_bar_full"); } }

			public static FNBitmap ProgressBarFullDisabled
				{ get { return Loader.GetImage("fn_progress_bar_full_disabled"); } }

			/// <summary>
			/// These single-piece segment keys, fn_segment_on and fn_segment_off, carry no
			/// position. The hsegment and vsegment sets, by contrast, split into left, middle,
			/// right or top, middle, bottom parts.
			/// </summary>
			public static FNBitmap SegmentOff
				{ get { return Loader.GetImage("fn_segment_off"); } }

			public static FNBitmap SegmentOffDisabled
				{ get { return Loader.GetImage("fn_segment_off_disabled"); } }

			public static FNBitmap SegmentOn
				{ get { return Loader.GetImage("fn_segment_on"); } }

			public static FNBitmap SegmentOnDisabled
				{ get { return Loader.GetImage("fn_segment_on_disabled"); } }

			public static FNBitmap SliderThumb
				{ get { return Loader.GetImage("fn_slider_thumb"); } }

			public static FNBitmap SliderThumbDisabled
				{ get { return Loader.GetImage("fn_slider_thumb_disabled"); } }

			/// <summary>
			/// Small buttons differ from the full-size set. Back has its own disabled key,
			/// fn_small_button_back_disabled, while blue, green and red share SmallButtonDisabled.
			/// Back and each colour have a pressed key.
			/// </summary>
			public static FNBitmap SmallButtonBack
				{ get { return Loader.GetImage("fn_small_button_back"); } }

			public static FNBitmap SmallButtonBackPressed
				{ get { return Loader.GetImage("fn_small_button_back_pressed"); } }

			public static FNBitmap SmallButtonBackDisabled
				{ get { return Loader.GetImage("fn_small_button_back_disabled"); } }

			public static FNBitmap SmallButtonBlue
				{ get { return Loader.GetImage("fn_small_button_blue"); } }

			public static FNBitmap SmallButtonBluePressed
				{ get { return Loader.GetImage("fn_small_button_blue_pressed"); } }

			public static FNBitmap SmallButtonDisabled
				{ get { return Loader.GetImage("fn_small_button_disabled"); } }

			public static FNBitmap SmallButtonGreen
				{ get { return Loader.GetImage("fn_small_button_green"); } }

			public static FNBitmap SmallButtonGreenPressed
				{ get { return Loader.GetImage("fn_small_button_green_pressed"); } }

			public static FNBitmap SmallButtonRed
				{ get { return Loader.GetImage("fn_small_button_red"); } }

			public static FNBitmap SmallButtonRedPressed
				{ get { return Loader.GetImage("fn_small_button_red_pressed"); } }

			/// <summary>
			/// Twelve spinner images, Spinner1 to Spinner12, map to keys fn_spinner1 to
			/// fn_spinner12, with no separator before the number. There is no Spinner0 and no array
			/// form, so code that picks one by a zero-based counter must map it itself: index 0 to
			/// Spinner1, index 11 to Spinner12.
			/// </summary>
			public static FNBitmap Spinner1
				{ get { return Loader.GetImage("fn_spinner1"); } }

			public static FNBitmap Spinner2
				{ get { return Loader.GetImage("fn_spinner2"); } }

			public static FNBitmap Spinner3
				{ get { return Loader.GetImage("fn_spinner3"); } }

			public static FNBitmap Spinner4
				{ get { return Loader.GetImage("fn_spinner4"); } }

			public static FNBitmap Spinner5
				{ get { return Loader.GetImage("fn_spinner5"); } }

			public static FNBitmap Spinner6
				{ get { return Loader.GetImage("fn_spinner6"); } }

			public static FNBitmap Spinner7
				{ get { return Loader.GetImage("fn_spinner7"); } }

			public static FNBitmap Spinner8
				{ get { return Loader.GetImage("fn_spinner8"); } }

			public static FNBitmap Spinner9
				{ get { return Loader.GetImage("fn_spinner9"); } }

			public static FNBitmap Spinner10
				{ get { return Loader.GetImage("fn_spinner10"); } }

			public static FNBitmap Spinner11
				{ get { return Loader.GetImage("fn_spinner11"); } }

			public static FNBitmap Spinner12
				{ get { return Loader.GetImage("fn_spinner12"); } }

			/// <summary>
			/// Switch images are on and off plus a separate thumb, each with a disabled form,
			/// giving six keys under fn_switch_.
			/// </summary>
			public static FNBitmap SwitchOff
				{ get { return Loader.GetImage("fn_switch_off"); } }

			public static FNBitmap SwitchOffDisabled
				{ get { return Loader.GetImage("fn_switch_off_disabled"); } }

			public static FNBitmap SwitchOn
				{ get { return Loader.GetImage("fn_switch_on"); } }

			public static FNBitmap SwitchOnDisabled
				{ get { return Loader.GetImage("fn_switch_on_disabled"); } }

			public static FNBitmap SwitchThumb
				{ get { return Loader.GetImage("fn_switch_thumb"); } }

			public static FNBitmap SwitchThumbDisabled
				{ get { return Loader.GetImage("fn_switch_thumb_disabled"); } }

			/// <summary>
			/// The tab button has normal, disabled and pressed keys, declared in that order.
			/// </summary>
			public static FNBitmap TabButton
				{ get { return Loader.GetImage("fn_tab_button"); } }

			public static FNBitmap TabButtonDisabled
				{ get { return Loader.GetImage("fn_tab_button_disabled"); } }

			public static FNBitmap TabButtonPressed
				{ get { return Loader.GetImage("fn_tab_button_pressed"); } }

			/// <summary>
			/// Vertical segments mirror the horizontal set, with top, middle and bottom in place of
			/// left, middle and right under fn_vsegment_, twelve keys in all. For example,
			/// VerticalSegmentOffTop reads fn_vsegment_off_top.
			/// </summary>
			public static FNBitmap VerticalSegmentOffBottom
				{ get { return Loader.GetImage("fn_vsegment_off_bottom"); } }

			public static FNBitmap VerticalSegmentOffBottomDisabled
				{ get { return Loader.GetImage("fn_vsegment_off_bottom_disabled"); } }

			public static FNBitmap VerticalSegmentOffMiddle
				{ get { return Loader.GetImage("fn_vsegment_off_middle"); } }

			public static FNBitmap VerticalSegmentOffMiddleDisabled
				{ get { return Loader.GetImage("fn_vsegment_off_middle_disabled"); } }

			public static FNBitmap VerticalSegmentOffTop
				{ get { return Loader.GetImage("fn_vsegment_off_top"); } }

			public static FNBitmap VerticalSegmentOffTopDisabled
				{ get { return Loader.GetImage("fn_vsegment_off_top_disabled"); } }

			public static FNBitmap VerticalSegmentOnBottom
				{ get { return Loader.GetImage("fn_vsegment_on_bottom"); } }

			public static FNBitmap VerticalSegmentOnBottomDisabled
				{ get { return Loader.GetImage("fn_vsegment_on_bottom_disabled"); } }

			public static FNBitmap VerticalSegmentOnMiddle
				{ get { return Loader.GetImage("fn_vsegment_on_middle"); } }

			public static FNBitmap VerticalSegmentOnMiddleDisabled
				{ get { return Loader.GetImage("fn_vsegment_on_middle_disabled"); } }

			public static FNBitmap VerticalSegmentOnTop
				{ get { return Loader.GetImage("fn_vsegment_on_top"); } }

			public static FNBitmap VerticalSegmentOnTopDisabled
				{ get { return Loader.GetImage("fn_vsegment_on_top_disabled"); } }

			/// <summary>
			/// Vertical slider fill and track mirror the horizontal pair under fn_vslider_.
			/// VerticalSliderTrackDisabled, the last member of Image, reads
			/// fn_vslider_track_disabled.
			/// </summary>
			public static FNBitmap VerticalSliderFill
				{ get { return Loader.GetImage("fn_vslider_fill"); } }

			public static FNBitmap VerticalSliderFillDisabled
				{ get { return Loader.GetImage("fn_vslider_fill_disabled"); } }

			public static FNBitmap VerticalSliderTrack
				{ get { return Loader.GetImage("fn_vslider_track"); } }

			public static FNBitmap VerticalSliderTrackDisabled
				{ get { return Loader.GetImage("fn_vslider_track_disabled"); } }
		}

		/// <summary>
		/// This class is a convenience class for accessing localized strings.
		/// </summary>
		public static class Str
		{
			/// <summary>
			/// String keys are upper case with the FN_STR_ prefix and go through GetString on every
			/// read. Nothing is stored here, so each read returns whatever GetString gives at that
			/// moment, and a caller that keeps the string keeps that value.
			/// </summary>
			public static string Add
				{ get { return Loader.GetString("FN_STR_ADD"); } }

			public static string Cancel
				{ get { return Loader.GetString("FN_STR_CANCEL"); } }

			public static string CantInitializeVideo
				{ get { return Loader.GetString("FN_STR_CANT_INITIALIZE_VIDEO"); } }

			/// <summary>
			/// Str.Check is a label string, not to be confused with Icon.Check or Image.MenuCheck,
			/// which return bitmaps.
			/// </summary>
			public static string Check
				{ get { return Loader.GetString("FN_STR_CHECK"); } }

			public static string CheckDisplayAdapter
				{ get { return Loader.GetString("FN_STR_CHECK_DISPLAY_ADAPTER"); } }

			public static string Close
				{ get { return Loader.GetString("FN_STR_CLOSE"); } }

			public static string Copy
				{ get { return Loader.GetString("FN_STR_COPY"); } }

			public static string Cut
				{ get { return Loader.GetString("FN_STR_CUT"); } }

			public static string Delete
				{ get { return Loader.GetString("FN_STR_DELETE"); } }

			/// <summary>
			/// Keys follow the property name split into upper-case words joined by underscores; for
			/// example, DeselectAll reads FN_STR_DESELECT_ALL, and CantInitializeVideo reads
			/// FN_STR_CANT_INITIALIZE_VIDEO.
			/// </summary>
			public static string DeselectAll
				{ get { return Loader.GetString("FN_STR_DESELECT_ALL"); } }

			public static string DpiAndScale
				{ get { return Loader.GetString("FN_STR_DPI_AND_SCALE"); } }

			public static string DrawTimeRange
				{ get { return Loader.GetString("FN_STR_DRAW_TIME_RANGE"); } }

			public static string Edit
				{ get { return Loader.GetString("FN_STR_EDIT"); } }

			public static string Ellipsis
				{ get { return Loader.GetString("FN_STR_ELLIPSIS"); } }

			public static string Error
				{ get { return Loader.GetString("FN_STR_ERROR"); } }

			/// <summary>
			/// The seven day names, Mon to Sun, sit in alphabetical order among the other strings
			/// rather than in week order, so Fri comes first among them. Each key uses the
			/// three-letter form, for example FN_STR_FRI.
			/// </summary>
			public static string Fri
				{ get { return Loader.GetString("FN_STR_FRI"); } }

			public static string GoDown
				{ get { return Loader.GetString("FN_STR_GO_DOWN"); } }

			public static string GoLeft
				{ get { return Loader.GetString("FN_STR_GO_LEFT"); } }

			public static string GoRight
				{ get { return Loader.GetString("FN_STR_GO_RIGHT"); } }

			public static string GoUp
				{ get { return Loader.GetString("FN_STR_GO_UP"); } }

			public static string HideHelp
				{ get { return Loader.GetString("FN_STR_HIDE_HELP"); } }

			public static string HideKeyboard
				{ get { return Loader.GetString("FN_STR_HIDE_KEYBOARD"); } }

			public static string HideTooltips
				{ get { return Loader.GetString("FN_STR_HIDE_TOOLTIPS"); } }

			public static string ItemNumber
				{ get { return Loader.GetString("FN_STR_ITEM_NUMBER"); } }

			public static string LogControlTree
				{ get { return Loader.GetString("FN_STR_LOG_CONTROL_TREE"); } }

			/// <summary>
			/// MB and MS keep fully upper-case property names, matching their keys FN_STR_MB and
			/// FN_STR_MS.
			/// </summary>
			public static string MB
				{ get { return Loader.GetString("FN_STR_MB"); } }

			public static string MemoryUsed
				{ get { return Loader.GetString("FN_STR_MEMORY_USED"); } }

			public static string Message
				{ get { return Loader.GetString("FN_STR_MESSAGE"); } }

			public static string Mon
				{ get { return Loader.GetString("FN_STR_MON"); } }

			public static string MoveDown
				{ get { return Loader.GetString("FN_STR_MOVE_DOWN"); } }

			public static string MoveLeft
				{ get { return Loader.GetString("FN_STR_MOVE_LEFT"); } }

			public static string MoveRight
				{ get { return Loader.GetString("FN_STR_MOVE_RIGHT"); } }

			public static string MoveUp
				{ get { return Loader.GetString("FN_STR_MOVE_UP"); } }

			public static string MS
				{ get { return Loader.GetString("FN_STR_MS"); } }

			public static string Next
				{ get { return Loader.GetString("FN_STR_NEXT"); } }

			public static string No
				{ get { return Loader.GetString("FN_STR_NO"); } }

			public static string NoCommands
				{ get { return Loader.GetString("FN_STR_NO_COMMANDS"); } }

			/// <summary>
			/// The Num strings, together with TimePerDraw, TotalDrawTime and DrawTimeRange, are
			/// looked up the same way as every other label; nothing here formats values into them.
			/// </summary>
			public static string NumArrays
				{ get { return Loader.GetString("FN_STR_NUM_ARRAYS"); } }

			public static string NumDraws
				{ get { return Loader.GetString("FN_STR_NUM_DRAWS"); } }

			public static string NumImages
				{ get { return Loader.GetString("FN_STR_NUM_IMAGES"); } }

			public static string NumRefreshes
				{ get { return Loader.GetString("FN_STR_NUM_REFRESHES"); } }

			/// <summary>
			/// Str.Off and Str.On are strings, separate from the SwitchOn and SwitchOff bitmaps in
			/// Image.
			/// </summary>
			public static string Off
				{ get { return Loader.GetString("FN_STR_OFF"); } }

			/// <summary>
			/// The property is named OK in upper case, matching FN_STR_OK.
			/// </summary>
			public static string OK
				{ get { return Loader.GetString("FN_STR_OK"); } }

			public static string On
				{ get { return Loader.GetString("FN_STR_ON"); } }

			public static string PageDown
				{ get { return Loader.GetString("FN_STR_PAGE_DOWN"); } }

			public static string PageUp
				{ get { return Loader.GetString("FN_STR_PAGE_UP"); } }

			public static string Paste
				{ get { return Loader.GetString("FN_STR_PASTE"); } }

			public static string Previous
				{ get { return Loader.GetString("FN_STR_PREVIOUS"); } }

			public static string RestartApplication
				{ get { return Loader.GetString("FN_STR_RESTART_APPLICATION"); } }

			public static string Sat
				{ get { return Loader.GetString("FN_STR_SAT"); } }

			public static string ScrollDown
				{ get { return Loader.GetString("FN_STR_SCROLL_DOWN"); } }

			public static string ScrollUp
				{ get { return Loader.GetString("FN_STR_SCROLL_UP"); } }

			public static string Select
				{ get { return Loader.GetString("FN_STR_SELECT"); } }

			public static string SelectAll
				{ get { return Loader.GetString("FN_STR_SELECT_ALL"); } }

			public static string ShowHelp
				{ get { return Loader.GetString("FN_STR_SHOW_HELP"); } }

			public static string ShowKeyboard
				{ get { return Loader.GetString("FN_STR_SHOW_KEYBOARD"); } }

			public static string ShowTooltips
				{ get { return Loader.GetString("FN_STR_SHOW_TOOLTIPS"); } }

			public static string Stop
				{ get { return Loader.GetString("FN_STR_STOP"); } }

			public static string Sun
				{ get { return Loader.GetString("FN_STR_SUN"); } }

			public static string SystemState
				{ get { return Loader.GetString("FN_STR_SYSTEM_STATE"); } }

			public static string Thu
				{ get { return Loader.GetString("FN_STR_THU"); } }

			public static string TimePerDraw
				{ get { return Loader.GetString("FN_STR_TIME_PER_DRAW"); } }

			public static string TotalDrawTime
				{ get { return Loader.GetString("FN_STR_TOTAL_DRAW_TIME"); } }

			public static string Tue
				{ get { return Loader.GetString("FN_STR_TUE"); } }

			public static string Wed
				{ get { return Loader.GetString("FN_STR_WED"); } }

			/// <summary>
			/// Yes is the last label accessor. Yes, No, OK and Cancel each have their own key, and
			/// none falls back to another here.
			/// </summary>
			public static string Yes
				{ get { return Loader.GetString("FN_STR_YES"); } }
		}

		/// <summary>
		/// This class is a convenience class for accessing localized numbers.
		/// </summary>
		public static class Numbers
		{
			/// <summary>
			/// Numbers uses the same GetString call and FN_STR_ prefix as Str, so number keys and
			/// label keys share one key space. One through ninety-nine each have a property, 99 in
			/// all, with no Zero.
			/// </summary>
			public static string One
				{ get { return Loader.GetString("FN_STR_ONE"); } }

			public static string Two
				{ get { return Loader.GetString("FN_STR_TWO"); } }

			public static string Three
				{ get { return Loader.GetString("FN_STR_THREE"); } }

			public static string Four
				{ get { return Loader.GetString("FN_STR_FOUR"); } }

			public static string Five
				{ get { return Loader.GetString("FN_STR_FIVE"); } }

			public static string Six
				{ get { return Loader.GetString("FN_STR_SIX"); } }

			public static string Seven
				{ get { return Loader.GetString("FN_STR_SEVEN"); } }

			public static string Eight
				{ get { return Loader.GetString("FN_STR_EIGHT"); } }

			public static string Nine
				{ get { return Loader.GetString("FN_STR_NINE"); } }

			public static string Ten
				{ get { return Loader.GetString("FN_STR_TEN"); } }

			/// <summary>
			/// Eleven to Nineteen each use a single-word key, FN_STR_ELEVEN through
			/// FN_STR_NINETEEN, with no underscore inside.
			/// </summary>
			public static string Eleven
				{ get { return Loader.GetString("FN_STR_ELEVEN"); } }

			public static string Twelve
				{ get { return Loader.GetString("FN_STR_TWELVE"); } }

			public static string Thirteen
				{ get { return Loader.GetString("FN_STR_THIRTEEN"); } }

			public static string Fourteen
				{ get { return Loader.GetString("FN_STR_FOURTEEN"); } }

			public static string Fifteen
				{ get { return Loader.GetString("FN_STR_FIFTEEN"); } }

			public static string Sixteen
				{ get { return Loader.GetString("FN_STR_SIXTEEN"); } }

			public static string Seventeen
				{ get { return Loader.GetString("FN_STR_SEVENTEEN"); } }

			public static string Eighteen
				{ get { return Loader.GetString("FN_STR_EIGHTEEN"); } }

			public static string Nineteen
				{ get { return Loader.GetString("FN_STR_NINETEEN"); } }

			/// <summary>
			/// From twenty on, the round tens value uses its word alone, and the other values join
			/// the tens and units words with an underscore; for example, TwentyOne reads
			/// FN_STR_TWENTY_ONE.
			/// </summary>
			public static string Twenty
				{ get { return Loader.GetString("FN_STR_TWENTY"); } }

			public static string TwentyOne
				{ get { return Loader.GetString("FN_STR_TWENTY_ONE"); } }

			public static string TwentyTwo
				{ get { return Loader.GetString("FN_STR_TWENTY_TWO"); } }

			public static string TwentyThree
				{ get { return Loader.GetString("FN_STR_TWENTY_THREE"); } }

			public static string TwentyFour
				{ get { return Loader.GetString("FN_STR_TWENTY_FOUR"); } }

			public static string TwentyFive
				{ get { return Loader.GetString("FN_STR_TWENTY_FIVE"); } }

			public static string TwentySix
				{ get { return Loader.GetString("FN_STR_TWENTY_SIX"); } }

			public static string TwentySeven
				{ get { return Loader.GetString("FN_STR_TWENTY_SEVEN"); } }

			public static string TwentyEight
				{ get { return Loader.GetString("FN_STR_TWENTY_EIGHT"); } }

			public static string TwentyNine
				{ get { return Loader.GetString("FN_STR_TWENTY_NINE"); } }

			public static string Thirty
				{ get { return Loader.GetString("FN_STR_THIRTY"); } }

			public static string ThirtyOne
				{ get { return Loader.GetString("FN_STR_THIRTY_ONE"); } }

			public static string ThirtyTwo
				{ get { return Loader.GetString("FN_STR_THIRTY_TWO"); } }

			public static string ThirtyThree
				{ get { return Loader.GetString("FN_STR_THIRTY_THREE"); } }

			public static string ThirtyFour
				{ get { return Loader.GetString("FN_STR_THIRTY_FOUR"); } }

			public static string ThirtyFive
				{ get { return Loader.GetString("FN_STR_THIRTY_FIVE"); } }

			public static string ThirtySix
				{ get { return Loader.GetString("FN_STR_THIRTY_SIX"); } }

			public static string ThirtySeven
				{ get { return Loader.GetString("FN_STR_THIRTY_SEVEN"); } }

			public static string ThirtyEight
				{ get { return Loader.GetString("FN_STR_THIRTY_EIGHT"); } }

			public static string ThirtyNine
				{ get { return Loader.GetString("FN_STR_THIRTY_NINE"); } }

			/// <summary>
			/// The forty range uses the spelling Fourty in both property names and keys,
			/// FN_STR_FOURTY to FN_STR_FOURTY_NINE, so any code or string table that refers to
			/// these must use that same spelling to match.
			/// </summary>
			public static string Fourty
				{ get { return Loader.GetString("FN_STR_FOURTY"); } }

			public static string FourtyOne
				{ get { return Loader.GetString("FN_STR_FOURTY_ONE"); } }

			public static string FourtyTwo
				{ get { return Loader.GetString("FN_STR_FOURTY_TWO"); } }

			public static string FourtyThree
				{ get { return Loader.GetString("FN_STR_FOURTY_THREE"); } }

			public static string FourtyFour
				{ get { return Loader.GetString("FN_STR_FOURTY_FOUR"); } }

			public static string FourtyFive
				{ get { return Loader.GetString("FN_STR_FOURTY_FIVE"); } }

			public static string FourtySix
				{ get { return Loader.GetString("FN_STR_FOURTY_SIX"); } }

			public static string FourtySeven
				{ get { return Loader.GetString("FN_STR_FOURTY_SEVEN"); } }

			public static string FourtyEight
				{ get { return Loader.GetString("FN_STR_FOURTY_EIGHT"); } }

			public static string FourtyNine
				{ get { return Loader.GetString("FN_STR_FOURTY_NINE"); } }

			public static string Fifty
				{ get { return Loader.GetString("FN_STR_FIFTY"); } }

			public static string FiftyOne
				{ get { return Loader.GetString("FN_STR_FIFTY_ONE"); } }

			public static string FiftyTwo
				{ get { return Loader.GetString("FN_STR_FIFTY_TWO"); } }

			public static string FiftyThree
				{ get { return Loader.GetString("FN_STR_FIFTY_THREE"); } }

			public static string FiftyFour
				{ get { return Loader.GetString("FN_STR_FIFTY_FOUR"); } }

			public static string FiftyFive
				{ get { return Loader.GetString("FN_STR_FIFTY_FIVE"); } }

			public static string FiftySix
				{ get { return Loader.GetString("FN_STR_FIFTY_SIX"); } }

			public static string FiftySeven
				{ get { return Loader.GetString("FN_STR_FIFTY_SEVEN"); } }

			public static string FiftyEight
				{ get { return Loader.GetString("FN_STR_FIFTY_EIGHT"); } }

			public static string FiftyNine
				{ get { return Loader.GetString("FN_STR_FIFTY_NINE"); } }

			public static string Sixty
				{ get { return Loader.GetString("FN_STR_SIXTY"); } }

			public static string SixtyOne
				{ get { return Loader.GetString("FN_STR_SIXTY_ONE"); } }

			public static string SixtyTwo
				{ get { return Loader.GetString("FN_STR_SIXTY_TWO"); } }

			public static string SixtyThree
				{ get { return Loader.GetString("FN_STR_SIXTY_THREE"); } }

			public static string SixtyFour
				{ get { return Loader.GetString("FN_STR_SIXTY_FOUR"); } }

			public static string SixtyFive
				{ get { return Loader.GetString("FN_STR_SIXTY_FIVE"); } }

			public static string SixtySix
				{ get { return Loader.GetString("FN_STR_SIXTY_SIX"); } }

			public static string SixtySeven
				{ get { return Loader.GetString("FN_STR_SIXTY_SEVEN"); } }

			public static string SixtyEight
				{ get { return Loader.GetString("FN_STR_SIXTY_EIGHT"); } }

			public static string SixtyNine
				{ get { return Loader.GetString("FN_STR_SIXTY_NINE"); } }

			public static string Seventy
				{ get { return Loader.GetString("FN_STR_SEVENTY"); } }

			public static string SeventyOne
				{ get { return Loader.GetString("FN_STR_SEVENTY_ONE"); } }

			public static string SeventyTwo
				{ get { return Loader.GetString("FN_STR_SEVENTY_TWO"); } }

			public static string SeventyThree
				{ get { return Loader.GetString("FN_STR_SEVENTY_THREE"); } }

			public static string SeventyFour
				{ get { return Loader.GetString("FN_STR_SEVENTY_FOUR"); } }

			public static string SeventyFive
				{ get { return Loader.GetString("FN_STR_SEVENTY_FIVE"); } }

			public static string SeventySix
				{ get { return Loader.GetString("FN_STR_SEVENTY_SIX"); } }

			public static string SeventySeven
				{ get { return Loader.GetString("FN_STR_SEVENTY_SEVEN"); } }

			public static string SeventyEight
				{ get { return Loader.GetString("FN_STR_SEVENTY_EIGHT"); } }

			public static string SeventyNine
				{ get { return Loader.GetString("FN_STR_SEVENTY_NINE"); } }

			public static string Eighty
				{ get { return Loader.GetString("FN_STR_EIGHTY"); } }

			public static string EightyOne
				{ get { return Loader.GetString("FN_STR_EIGHTY_ONE"); } }

			public static string EightyTwo
				{ get { return Loader.GetString("FN_STR_EIGHTY_TWO"); } }

			public static string EightyThree
				{ get { return Loader.GetString("FN_STR_EIGHTY_THREE"); } }

			public static string EightyFour
				{ get { return Loader.GetString("FN_STR_EIGHTY_FOUR"); } }

			public static string EightyFive
				{ get { return Loader.GetString("FN_STR_EIGHTY_FIVE"); } }

			public static string EightySix
				{ get { return Loader.GetString("FN_STR_EIGHTY_SIX"); } }

			public static string EightySeven
				{ get { return Loader.GetString("FN_STR_EIGHTY_SEVEN"); } }

			public static string EightyEight
				{ get { return Loader.GetString("FN_STR_EIGHTY_EIGHT"); } }

			public static string EightyNine
				{ get { return Loader.GetString("FN_STR_EIGHTY_NINE"); } }

			/// <summary>
			/// The ninety range follows the same pattern, running from FN_STR_NINETY to
			/// FN_STR_NINETY_NINE.
			/// </summary>
			public static string Ninety
				{ get { return Loader.GetString("FN_STR_NINETY"); } }

			public static string NinetyOne
				{ get { return Loader.GetString("FN_STR_NINETY_ONE"); } }

			public static string NinetyTwo
				{ get { return Loader.GetString("FN_STR_NINETY_TWO"); } }

			public static string NinetyThree
				{ get { return Loader.GetString("FN_STR_NINETY_THREE"); } }

			public static string NinetyFour
				{ get { return Loader.GetString("FN_STR_NINETY_FOUR"); } }

			public static string NinetyFive
				{ get { return Loader.GetString("FN_STR_NINETY_FIVE"); } }

			public static string NinetySix
				{ get { return Loader.GetString("FN_STR_NINETY_SIX"); } }

			public static string NinetySeven
				{ get { return Loader.GetString("FN_STR_NINETY_SEVEN"); } }

			public static string NinetyEight
				{ get { return Loader.GetString("FN_STR_NINETY_EIGHT"); } }

			/// <summary>
			/// NinetyNine is the highest number accessor, and there is no indexer. A caller
			/// converting an integer from 1 to 99 must choose the property itself; for example, 42
			/// maps to FourtyTwo and FN_STR_FOURTY_TWO.
			/// </summary>
			public static string NinetyNine
				{ get { return Loader.GetString("FN_STR_NINETY_NINE"); } }
		}

		#endregion
	}
}
