/*
 * Holds the fixed strings that the PC app sends to Google Analytics as event categories, actions
 * and labels, and turns app enum and bool values into those strings. An event is described by a
 * category for the screen or panel, an action for what was done, and a label for the detail. The
 * label helpers usually return one of the constants below. TrackError puts that triple together
 * for errors and passes it to IGoogleAnalyticsService.TrackEvent. The helpers keep no state and
 * can be called in any order. Each switch sends any value it does not name to a fixed fallback
 * string, so no enum value makes a label helper throw.
 */
using System;
using ScanCanvas.Figure;
using LineProperty = ScanCanvas.Figure.LineProperty;
using CraftNative.Core.Models;
using CraftNative.Core.ViewModels;

namespace CraftNative.Core.Services
{
    /// <summary>
    /// Every member is a plain public static field rather than a const or readonly. Code that reads
    /// one gets whatever value it holds at that moment, so any assignment elsewhere changes what
    /// every later event reports. The string values, not the field names, are what reach analytics.
    /// Changing a value therefore starts a new event name in reports, separate from the old one.
    /// </summary>
    public static class GoogleAnalyticsConsts
    {
        // GA Tracking ID
        public static string TrackingID = "UA-000000000-0";

        // GA Dispatch Interval
        public static int DispatchInterval = 60;

        // GA Category (PC)
        public static string GACategory_PC_Splash = "SplashWindow1PC";
        public static string GACategory_PC_Login = "SplashWindow2PC";

        /// <summary>
        /// Every category value ends in "PC". The main screen is reported as "FirstpagePC".
        /// </summary>
        public static string GACategory_PC_Main = "FirstpagePC";
        /// <summary>
        /// These object-panel categories are the full set that GetSelectedObjectCategory picks
        /// from. Shapes is its fallback for any MajorShapeTypes value it does not name.
        /// </summary>
        public static string GACategory_PC_ObjectPanel_Shapes = "ShapesPC";
        public static string GACategory_PC_ObjectPanel_Borders = "BordersPC";
        /// <summary>
        /// This is reached from MajorShapeTypes.Logo in GetSelectedObjectCategory. No
        /// MajorShapeTypes value there is called Words.
        /// </summary>
        public static string GACategory_PC_ObjectPanel_Words = "WordsPC";
        public static string GACategory_PC_ObjectPanel_Stamp = "StampsPC";
        /// <summary>
        /// "RhinestonesPC" (object panel) differs by one letter from the control-panel
        /// "RhinestonePC" below. Both exist, so pick the field that matches the panel.
        /// </summary>
        public static string GACategory_PC_ObjectPanel_Rhinestone = "RhinestonesPC";
        public static string GACategory_PC_ObjectPanel_LineEmbossing = "LineEmbossingsPC";
        public static string GACategory_PC_ObjectPanel_RegionEmbossing = "RegionEmbossingsPC";
        public static string GACategory_PC_ObjectPanel_Foiling = "FoilingsPC";
        public static string GACategory_PC_ObjectPanel_RollFeeder = "RollFeedersPC";
        public static string GACategory_PC_ObjectPanel_Perforating = "PerforatingPC";
        /// <summary>
        /// GetSelectedControlCategory picks from these control-panel categories. Properties is its
        /// fallback for any ControlModeTypes value it does not name.
        /// </summary>
        public static string GACategory_PC_ControlPanel_Properties = "PropertiesPC";
        public static string GACategory_PC_ControlPanel_Edit = "EditPC";
        public static string GACategory_PC_ControlPanel_Layers = "LayersPC";
        /// <summary>
        /// GetSelectedControlCategory returns this for ControlModeTypes.EditArea.
        /// </summary>
        public static string GACategory_PC_ControlPanel_Artboard = "ArtboardPC";
        public static string GACategory_PC_ControlPanel_Rhinestone = "RhinestonePC";

        public static string GACategory_PC_Resize = "ResizePC";
        public static string GACategory_PC_OffsetLine = "OffsetLinePC";

        public static string GACategory_PC_About = "AboutPC";
        public static string GACategory_PC_Account = "AccountPC";
        public static string GACategory_PC_Proxy = "ProxyPC";
        public static string GACategory_PC_SoftwareUpdate = "SoftwareUpdatePC";
        public static string GACategory_PC_License = "LicensePC";
        public static string GACategory_PC_Language = "LanguagePC";
        /// <summary>
        /// The save-confirmation dialog is reported as "ConfirmPC".
        /// </summary>
        public static string GACategory_PC_SaveConfirmation = "ConfirmPC";
        public static string GACategory_PC_NOGUI = "NoGuiPC";

        /// <summary>
        /// Image tracing is reported under two categories: one for choosing the file and one for
        /// running the trace.
        /// </summary>
        public static string GACategory_PC_ImageTrace_FileSelect = "ImageTrace1PC";
        public static string GACategory_PC_ImageTrace_Exec = "ImageTrace2PC";

        public static string GACategory_PC_WeedingBox = "WeedingBoxPC";
        public static string GACategory_PC_Sticker = "PrintableStickerPC";

        public static string GACategory_PC_Tiling = "TilingPC";


        //GA Action
        public static string GAAction_SigninInterval = "SigninInterval";
        /// <summary>
        /// Event names are compared as exact strings, including letter case. Reuse these fields
        /// rather than retyping their values.
        /// </summary>
        public static string GAAction_Signin = "Signin";
        public static string GAAction_Signout = "SignOut";
        public static string GAAction_NewAccount = "NewAccount";
        public static string GAAction_TOS = "Terms";
        public static string GAAction_ForgetID = "ForgetID";
        public static string GAAction_ForgetPassword = "ForgetPassword";
        public static string GAAction_SNCOnline = "SNCOnline";


        public static string GAAction_ProxySetting = "ProxySetting";
        public static string GAAction_LanguageSetting = "LanguageSetting";
        public static string GAAction_Version = "Version";
        public static string GAAction_ShowUpdate = "ShowUpdate";
        public static string GAAction_Language = "Language";

        /// <summary>
        /// PDF export does not use this constant. GetExportPDFAction returns its own "Export PDF -
        /// ..." action strings.
        /// </summary>
        public static string GAAction_Export = "Export";

        public static string GAAction_Undo = "Undo";
        public static string GAAction_Redo = "Redo";

        public static string GAAction_Select = "Select";
        public static string GAAction_HandTool = "HandTool";

        /// <summary>
        /// Zoom-Up/Zoom-Down, Zoom-In/Zoom-Out (further down) and Zoom-Drag/Zoom-NNpercent are all
        /// separate event names. Choose the one that matches the control that was used, or the
        /// counts will land under a different name.
        /// </summary>
        public static string GAAction_Zoom_Up = "Zoom-Up";
        public static string GAAction_Zoom_Down = "Zoom-Down";
        public static string GAAction_Zoom = "Zoom";
        public static string GAAction_Zoom_Tool = "ZoomButton";

        public static string GAAction_Cut_Draw = "Cut-Draw";

        public static string GAAction_FillColor = "FillColor";
        public static string GAAction_LineColor = "LineColor";
        public static string GAAction_LineWidth = "LineWidth";
        public static string GAAction_LineDashPattern = "LineDashPattern";
        public static string GAAction_PierceSpacing = "PierceSpacing";

        public static string GAAction_TextFont = "TextFont";
        public static string GAAction_TextStyle = "TextStyle";
        /// <summary>
        /// "CharactorSpacing" is spelled this way in the value itself, so reports use this
        /// spelling.
        /// </summary>
        public static string GAAction_CharactorSpacing = "CharactorSpacing";

        public static string GAAction_CanvasProject = "CanvasProject";

        public static string GAAction_Text = "Text";
        public static string GAAction_TextPut = "TextPut";

        public static string GAAction_ImportImageFile = "ImportImageFile";
        /// <summary>
        /// This is a separate event name from plain ImportImageFile, so the two are counted apart.
        /// </summary>
        public static string GAAction_ImportImageFile_Ext = "ImportImageFile-Ext";

        public static string GAAction_ImageTrace = "ImageTrace";

        public static string GAAction_Path = "Path";
        public static string GAAction_PathPut = "PathPut";

        public static string GAAction_FreehandPath = "FreehandPath";
        public static string GAAction_FreehandPathPut = "FreehandPathPut";
        /// <summary>
        /// The rhinestone placement action goes with the RhinestonesPC and RhinestonePC categories,
        /// but nothing in this class ties them together.
        /// </summary>
        public static string GAAction_PlaceRhinestone = "PlaceRhinestone";

        public static string GAAction_New = "New";
        public static string GAAction_Open = "Open";
        public static string GAAction_Save = "Save";
        public static string GAAction_SaveAs = "SaveAs";
        public static string GAAction_ImportImage = "ImportImage";
        public static string GAAction_Quit = "Quit";

        public static string GAAction_Cut = "Cut";
        public static string GAAction_Copy = "Copy";
        public static string GAAction_Paste = "Paste";
        public static string GAAction_SelectAll = "SelectAll";
        public static string GAAction_ClearSelection = "ClearSelection";
        /// <summary>
        /// Resize and OffsetLine also have their own categories (ResizePC, OffsetLinePC). The
        /// action and the category are chosen separately.
        /// </summary>
        public static string GAAction_ChangeLineAttr = "ChangeLineAttr";
        public static string GAAction_Resize = "Resize";
        public static string GAAction_Flip = "Flip";
        public static string GAAction_Align = "Align";
        public static string GAAction_Overlap = "Overlap";
        public static string GAAction_OffsetLine = "OffsetLine";

        public static string GAAction_Duplicate = "Duplicate";
        public static string GAAction_Delete = "Delete";

        public static string GAAction_Eye = "Eye";
        public static string GAAction_Lock = "Lock";
        public static string GAAction_UnlockAll = "UnlockAll";
        /// <summary>
        /// This single action covers both directions. The label tells them apart: GALabel_Group or
        /// GALabel_Ungroup.
        /// </summary>
        public static string GAAction_Group_Ungroup = "Group-Ungroup";
        public static string GAAction_Arrange = "Arrange";

        /// <summary>
        /// These use the "Zoom-" prefix with Fit/In/Out. The Fit2Selection and Fit2All actions
        /// below are distinct names with no prefix.
        /// </summary>
        public static string GAAction_ZoomFit = "Zoom-Fit";
        public static string GAAction_ZoomIn = "Zoom-In";
        public static string GAAction_ZoomOut = "Zoom-Out";

        public static string GAAction_Unit = "Unit";
        public static string GAAction_ShowHideRuler = "ShowHideRuler";
        public static string GAAction_HideShowMatImage = "HideShowMatImage";
        public static string GAAction_HideShowGrid = "HideShowGrid";
        public static string GAAction_SnapToGrid = "SnapToGrid";
        /// <summary>
        /// The field name says PrintMark, but the event name sent is "HideShowRegistrationMark".
        /// </summary>
        public static string GAAction_HideShowPrintMark = "HideShowRegistrationMark";

        public static string GAAction_Tiling = "Tiling";

        /// <summary>
        /// GetHelpURLAction chooses from these online-help actions. OnlineVideo goes with
        /// HelpURLType.VideoTutorial, and SupportPage is its fallback for any type it does not
        /// name.
        /// </summary>
        public static string GAAction_OnlineQRG = "OnlineQRG";
        public static string GAAction_OnlineHelpRhinestone = "OnlineHelpRhinestone";
        public static string GAAction_OnlineHelpSticker = "OnlineHelpSticker";
        public static string GAAction_OnlineHelpEIT = "OnlineHelpEIT";
        public static string GAAction_OnlineHelpRollFeeder = "OnlineHelpRollFeeder";
        public static string GAAction_OnlineHelpPerforating = "OnlineHelpPerforating";
        public static string GAAction_OnlineHelpPrint2Cut = "OnlineHelpPrint2Cut";
        public static string GAAction_OnlineHelpVinylBlade = "OnlineHelpVinylBlade";
        public static string GAAction_OnlineVideo = "OnlineVideo";
        public static string GAAction_SupportPage = "SupportPage";
        public static string GAAction_AccountSetting = "AccountSetting";
        public static string GAAction_CheckVersion = "CheckVersion";
        public static string GAAction_License = "License";
        public static string GAAction_About = "About";

        /// <summary>
        /// These copies carry a "Context-" prefix, so they are counted apart from the unprefixed
        /// Cut, Copy, Paste, Duplicate, Delete, Group-Ungroup, FitText, ConvertToPath and Arrange
        /// actions.
        /// </summary>
        public static string GAAction_ContextCut = "Context-Cut";
        public static string GAAction_ContextCopy = "Context-Copy";
        public static string GAAction_ContextPaste = "Context-Paste";
        public static string GAAction_ContextDuplicate = "Context-Duplicate";
        public static string GAAction_ContextDelete = "Context-Delete";
        public static string GAAction_ContextGroupUngroup = "Context-Group-Ungroup";
        public static string GAAction_ContextFitText = "Context-FitText";
        public static string GAAction_ContextConvertToPath = "Context-ConvertToPath";
        public static string GAAction_ContextArrange = "Context-Arrange";
        /// <summary>
        /// Position, size and angle each have a plain action for a set value plus "-Up"/"-Down"
        /// variants further down. Each variant is its own event name.
        /// </summary>
        public static string GAAction_PositionX = "PositionX";
        public static string GAAction_PositionY = "PositionY";
        public static string GAAction_SizeWidth = "SizeWidth";
        public static string GAAction_SizeHeight = "SizeHeight";
        public static string GAAction_Angle = "Angle";
        public static string GAAction_SelectData = "SelectData";
        /// <summary>
        /// One action covers both states. GALabel_Float and GALabel_Dock carry which one.
        /// </summary>
        public static string GAAction_FloatDock = "FloatDock";
        public static string GAAction_Operation = "Operation";
        /// <summary>
        /// "Color-Fill" and "Color-Line" are distinct from the FillColor and LineColor actions
        /// above. Each pair is its own set of event names.
        /// </summary>
        public static string GAAction_ColorFill = "Color-Fill";
        public static string GAAction_ColorLine = "Color-Line";
        public static string GAAction_LineUp = "Line-Up";
        public static string GAAction_LineDown = "Line-Down";
        public static string GAAction_Line = "Line";
        public static string GAAction_DashPattern = "DashPattern";
        public static string GAAction_Font = "Font";
        public static string GAAction_Style = "Style";
        public static string GAAction_CharactorSpacingUp = "CharactorSpacing-Up";
        public static string GAAction_CharactorSpacingDown = "CharactorSpacing-Down";
        public static string GAAction_FitText_HAlign = "FitText-H-Align";
        public static string GAAction_FitText_VAlign = "FitText-V-Align";
        public static string GAAction_FitText_PathDirection = "FitText-PathDirection";
        public static string GAAction_PositionXUp = "PositionX-Up";
        public static string GAAction_PositionXDown = "PositionX-Down";
        public static string GAAction_PositionYUp = "PositionY-Up";
        public static string GAAction_PositionYDown = "PositionY-Down";
        public static string GAAction_SizeWidthUp = "SizeWidth-Up";
        public static string GAAction_SizeWidthDown = "SizeWidth-Down";
        public static string GAAction_SizeHeightUp = "SizeHeight-Up";
        public static string GAAction_SizeHeightDown = "SizeHeight-Down";
        /// <summary>
        /// AspectRatio and MaintainAspectRatio further down are two separate event names.
        /// </summary>
        public static string GAAction_AspectRatio = "AspectRatio";
        public static string GAAction_AngleUp = "Angle-Up";
        public static string GAAction_AngleDown = "Angle-Down";
        /// <summary>
        /// Angle-Handle is counted apart from Angle-Up/Angle-Down and the plain Angle action.
        /// </summary>
        public static string GAAction_AngleHandle = "Angle-Handle";
        public static string GAAction_DragDrop = "DragDrop";
        public static string GAAction_ArtboardSize = "ArtboardSize";
        public static string GAAction_RulerUnit = "RulerUnit";
        public static string GAAction_ShowRuler = "ShowRuler";
        public static string GAAction_ShowMatImage = "ShowMatImage";
        public static string GAAction_ShowGrid = "ShowGrid";
        public static string GAAction_SpacingUp = "Spacing-Up";
        public static string GAAction_SpacingDown = "Spacing-Down";
        public static string GAAction_Spacing = "Spacing";
        public static string GAAction_Direction = "Direction";
        /// <summary>
        /// "ConerType" is spelled this way in the value, so reports use this spelling.
        /// </summary>
        public static string GAAction_ConerType = "ConerType";
        /// <summary>
        /// GetOriginalLineKind produces the label for this action. It returns "Delete",
        /// "SetToDrawingLine" or "LeaveAsIs".
        /// </summary>
        public static string GAAction_OriginalLine = "OriginalLine";
        public static string GAAction_OnlyOuterEdge = "OnlyOuterEdge";
        /// <summary>
        /// GetProxyKind produces the label for this action. It returns "Auto Proxy", "Manual Proxy"
        /// or "No Proxy".
        /// </summary>
        public static string GAAction_Proxy = "Proxy";
        public static string GAAction_Update = "Update";
        public static string GAAction_CheckDetail = "CheckDetail";
        public static string GAAction_OK = "OK";
        public static string GAAction_Cancel = "Cancel";
        /// <summary>
        /// TrackError always sends this action, with the error code as the label.
        /// </summary>
        public static string GAAction_Error = "Error";
        public static string GAAction_LoadFromPC = "LoadFromPC";
        public static string GAAction_LoadScanData = "LoadScanData";
        public static string GAAction_TransferFCM = "TransferFCM";
        public static string GAAction_ZoomDrag = "Zoom-Drag";
        /// <summary>
        /// The field name says ZoomFitSelection, but the event name sent is "Fit2Selection". The
        /// next field sends "Fit2All".
        /// </summary>
        public static string GAAction_ZoomFitSelection = "Fit2Selection";
        public static string GAAction_ZoomFitAll = "Fit2All";
        public static string GAAction_Zoom25Percent = "Zoom-25percent";
        public static string GAAction_Zoom50Percent = "Zoom-50percent";
        public static string GAAction_Zoom100Percent = "Zoom-100percent";
        public static string GAAction_Zoom200Percent = "Zoom-200percent";
        public static string GAAction_Zoom400Percent = "Zoom-400percent";
        /// <summary>
        /// Several values from here on contain spaces ("Open Recent", "Distribute Objects", and
        /// others). The spaces are part of the event name and must match exactly.
        /// </summary>
        public static string GAAction_Open_Recent = "Open Recent";
        public static string GAAction_Distribute_Objects = "Distribute Objects";
        /// <summary>
        /// GetAlignmentKind returns GALabel_Distribute_Horizontal or GALabel_Distribute_Vertical as
        /// the label for the distribute actions.
        /// </summary>
        public static string GAAction_Horizontal_Distribute_Space = "Horizontal Distribute Space";
        public static string GAAction_Vertical_Distribute_Space = "Vertical Distribute Space";
        public static string GAAction_FitText = "FitText";
        public static string GAAction_ConvertToPath = "ConvertToPath";
        public static string GAAction_WeedingBox = "WeedingBox";
        /// <summary>
        /// GetWeedingBoxLabel produces the label for this action from a WeedBoxType.
        /// </summary>
        public static string GAAction_Style_of_the_Weeding_Box = "Style of the Weeding Box";
        public static string GAAction_No_Weeding_Lines_in_GroupedObjects = "No Weeding Lines in GroupedObjects";
        public static string GAAction_MaintainAspectRatio = "MaintainAspectRatio";
        public static string GAAction_PasteImageOnWorkArea = "PasteImageOnWorkArea";
        public static string GAAction_TracingOptions = "TracingOptions";
        public static string GAAction_OutputTracingLevel = "OutputTracingLevel";
        public static string GAAction_TraceOuterEdgeOnly = "TraceOuterEdgeOnly";

        public static string GAAction_TransferFCMviaUSB = "TransferFCMviaUSB";
        public static string GAAction_CheckMachineUpdate = "CheckMachineUpdate";

        public static string GAAction_PrintableSticker = "PrintableSticker";
        public static string GAAction_AddLocalImage = "AddLocalImage";
        public static string GAAction_Frames = "Frames";
        public static string GAAction_SheetSize = "SheetSize";
        public static string GAAction_StoneSize = "StoneSize";

        public static string GAAction_FillPatterns = "FillPatterns";
        /// <summary>
        /// The field name mentions Rhinestone, but the value sent is just "Count".
        /// </summary>
        public static string GAAction_RhinestoneCount = "Count";

        public static string GAAction_ViewPortalSite1 = "ViewPortalSite1";

        /// <summary>
        /// "ImportFcmFromMachine" uses lower-case "cm". The other FCM actions in this class spell
        /// it "FCM".
        /// </summary>
        public static string GAAction_ImportFCMFromMachine = "ImportFcmFromMachine";
        public static string GAAction_ImportScanDataFromMachine = "ImportScanDataFromMachine";

        /// <summary>
        /// "Tiling Size" has a space and is distinct from GAAction_Tiling. The
        /// GALabel_Tiling_Size_* values serve as its labels.
        /// </summary>
        public static string GAAction_TilingSize = "Tiling Size";
        public static string GAAction_Add_Weeding_Box = "Add Weeding Box";

        //GA Label
        public static string GALabel_ON = "ON";
        /// <summary>
        /// GetOnOffLabel returns GALabel_OFF for false and GALabel_ON for true.
        /// </summary>
        public static string GALabel_OFF = "OFF";
        public static string GALabel_Show = "Show";
        public static string GALabel_Hide = "Hide";
        public static string GALabel_Lock = "Lock";
        public static string GALabel_Unlock = "Unlock";
        public static string GALabel_Group = "Group";
        public static string GALabel_Ungroup = "Ungroup";
        public static string GALabel_Float = "Float";
        public static string GALabel_Dock = "Dock";
        public static string GALabel_Check = "Check";
        public static string GALabel_Uncheck = "Uncheck";
        public static string GALabel_Horizontal = "Horizontal";
        public static string GALabel_Vertical = "Vertical";
        public static string GALabel_Top = "Top";
        public static string GALabel_Middle = "Middle";
        public static string GALabel_Bottom = "Bottom";
        public static string GALabel_Left = "Left";
        public static string GALabel_Center = "Center";
        public static string GALabel_Right = "Right";
        /// <summary>
        /// These four values are the same strings that GetPathfinderKindString returns as literals.
        /// That method does not read these fields, so changing a value here leaves its output as it
        /// was.
        /// </summary>
        public static string GALabel_Weld = "Weld";
        public static string GALabel_Divide = "Divide";
        public static string GALabel_RemoveOverlapped = "RemoveOverlapped";
        public static string GALabel_Subtract = "Subtract";
        /// <summary>
        /// These values are the same strings that GetArrangeKindString returns as literals. Editing
        /// them here does not change that method's output.
        /// </summary>
        public static string GALabel_BringToFront = "BringToFront";
        public static string GALabel_BringForward = "BringForward";
        public static string GALabel_SendBackward = "SendBackward";
        public static string GALabel_SendToBack = "SendToBack";
        /// <summary>
        /// GetUnitKind returns its own literals rather than reading these fields, so a change here
        /// does not change its output.
        /// </summary>
        public static string GALabel_mm = "mm";
        public static string GALabel_inch = "inch";
        public static string GALabel_SVG = "SVG";
        public static string GALabel_FCM = "FCM";
        /// <summary>
        /// GetRhinestoneArrangementLabel chooses from these labels. None is both the label for NONE
        /// and its fallback for any other value.
        /// </summary>
        public static string GALabel_RS_Pattern_None = "None";
        public static string GALabel_RS_Pattern_Outline = "Outline";
        public static string GALabel_RS_Pattern_Grid = "Grid";
        public static string GALabel_RS_Pattern_Contour = "Contour";
        public static string GALabel_RS_Pattern_Circular = "Circular";
        public static string GALabel_RS_Pattern_Hybrid = "Hybrid";

        /// <summary>
        /// The sticker sheet labels include the sheet dimensions inside the string.
        /// </summary>
        public static string GALabel_Sticker_Sheet_A4 = "A4(8.3 x 11.7 inches)";
        public static string GALabel_Sticker_Sheet_Postcard = "Postcard(3.9 x 5.8 inches)";
        /// <summary>
        /// This value is the same string as GALabel_Tiling_Size_12_12, and the next one matches
        /// GALabel_Tiling_Size_12_24. Only the category or action sent with them tells sticker from
        /// tiling events.
        /// </summary>
        public static string GALabel_Sticker_Sheet_12_12 = "12\" x 12\"";
        public static string GALabel_Sticker_Sheet_12_24 = "12\" x 24\"";
        public static string GALabel_Sticker_Sheet_Letter = "Letter(8.5 x 11 inches)";

        public static string GALabel_Tiling_Size_12_12 = "12\" x 12\"";
        public static string GALabel_Tiling_Size_12_24 = "12\" x 24\"";
        public static string GALabel_Tiling_Size_A4 = "A4";
        public static string GALabel_Tiling_Size_Letter = "Letter";
        public static string GALabel_Tiling_Size_A3 = "A3";
        public static string GALabel_Tiling_Size_Ledger = "Ledger";
        /// <summary>
        /// "Rolled material" is also the value of GALabel_Artboard_Size_Roll. Here too, only the
        /// accompanying category or action separates tiling from artboard events.
        /// </summary>
        public static string GALabel_Tiling_Size_RollFeeder = "Rolled material";

        /// <summary>
        /// These labels name the trace option chosen. The Low/Middle/High labels below go with the
        /// OutputTracingLevel action.
        /// </summary>
        public static string GALabel_ImageTrace_Option_Outline = "TraceOutline";
        public static string GALabel_ImageTrace_Option_Color = "TraceByColor";
        public static string GALabel_ImageTrace_Option_EIT = "EIT";
        public static string GALabel_EIT_OutputTracingLevel_Low = "Low";
        public static string GALabel_EIT_OutputTracingLevel_Middle = "Middle";
        public static string GALabel_EIT_OutputTracingLevel_High = "High";

        /// <summary>
        /// GetWeedingBoxLabel returns these full phrases. Recursive ("Optimize the Weeding Lines")
        /// is its fallback for any WeedBoxType it does not name.
        /// </summary>
        public static string GALabel_WeedingBox_Style_Rectangle = "Specify the Rectangle Size";
        public static string GALabel_WeedingBox_Style_Spacing = "Specify the Spacing from the Selected Object";
        public static string GALabel_WeedingBox_Style_Recursive = "Optimize the Weeding Lines";

        // Device Size
        public static string GALabel_Artboard_Size_12_12 = "12 x 12";
        public static string GALabel_Artboard_Size_12_24 = "12 x 24 ";
        public static string GALabel_Artboard_Size_Roll = "Rolled material";

        // Document Setup
        public static string GALabel_Artboard_Direction_Land = "Landscape";
        public static string GALabel_Artboard_Direction_Port = "Portrait";

        // Alignment of objects
        public static string GALabel_Distribute_Horizontal = "Horizontal Distribute Center";
        /// <summary>
        /// GetAlignmentKind returns this and the horizontal label above for
        /// AlignmentPosition.Vertical and AlignmentPosition.Horizontal.
        /// </summary>
        public static string GALabel_Distribute_Vertical = "Vertical Distribute Center";
        //	Empty String
        public static string GALabel_ = "";
    }

    /// <summary>
    /// These converters turn app enum and bool values into analytics strings. Five of them are
    /// extension methods: GetSelectedObjectCategory, GetOnOffLabel, GetExportPDFAction,
    /// GetHelpURLAction and TrackError. The rest must be called as
    /// GoogleAnalyticsExtension.Method(value).
    /// </summary>
    public static class GoogleAnalyticsExtension
    {
        /// <summary>
        /// Only PM_AUTO and PM_MANUAL are named. Every other ProxyMode value reports "No Proxy".
        /// </summary>
        public static string GetProxyKind(Utils.ProxyMode pm)
        {
            switch (pm)
            {
                case Utils.ProxyMode.PM_AUTO:
                    return "Auto Proxy";
                case Utils.ProxyMode.PM_MANUAL:
                    return "Manual Proxy";
                default:
                    return "No Proxy";
            }
        }

        /// <summary>
        /// DELETE gives "Delete" and SETTING_AS_DRAW_LINE gives "SetToDrawingLine". Every other
        /// OffsetSelectedOriginalLine value gives "LeaveAsIs".
        /// </summary>
        public static string GetOriginalLineKind(OffsetSelectedOriginalLine originalLine)
        {
            switch (originalLine)
            {
                case OffsetSelectedOriginalLine.DELETE:
                    return "Delete";
                case OffsetSelectedOriginalLine.SETTING_AS_DRAW_LINE:
                    return "SetToDrawingLine";
                default:
                    return "LeaveAsIs";
            }
        }

        /// <summary>
        /// Only FlipDirection.HIRIZONTAL (spelled as in the enum) is checked. Every other value
        /// reports "Vertical".
        /// </summary>
        public static string GetFlipDirectionKind(FlipDirection direction)
        {
            if (direction == FlipDirection.HIRIZONTAL)
                return "Horizontal";
            return "Vertical";
        }

        /// <summary>
        /// Enum ToString yields the member's name, so the label follows the enum exactly. Renaming
        /// a member changes what reports show. The same holds for the next two methods.
        /// </summary>
        public static string GetLinePropertyKind(LineProperty.CutDrawType type)
        {
            return type.ToString();
        }

        public static string GetAlignPositionKind(ScanCanvas.Text.AlignPosition pos)
        {
            return pos.ToString();
        }

        public static string GetPathDirectionKind(ScanCanvas.Text.FittingDirection dir)
        {
            return dir.ToString();
        }

        /// <summary>
        /// Top gives "Top" and Center gives "Center". Every other GeometryPosition value falls
        /// through to "Bottom".
        /// </summary>
        public static string GetGeometryPositionKind(ScanCanvas.Text.GeometryPosition pos)
        {
            switch (pos)
            {
                case ScanCanvas.Text.GeometryPosition.Top:
                    return "Top";
                case ScanCanvas.Text.GeometryPosition.Center:
                    return "Center";
                default:
                    return "Bottom";
            }
        }

        /// <summary>
        /// Each axis maps to a different word: CenterX gives "Center" and CenterY gives "Middle".
        /// For example, centring on the x axis reports "Center". Horizontal and Vertical give the
        /// distribute labels. Top and any unnamed value give the fallback "Top".
        /// </summary>
        public static string GetAlignmentKind(AlignmentPosition ap)
        {
            switch (ap)
            {
                case AlignmentPosition.Bottom:
                    return "Bottom";
                case AlignmentPosition.CenterX:
                    return "Center";
                case AlignmentPosition.CenterY:
                    return "Middle";
                case AlignmentPosition.Left:
                    return "Left";
                case AlignmentPosition.Right:
                    return "Right";
                case AlignmentPosition.Horizontal:
                    return GoogleAnalyticsConsts.GALabel_Distribute_Horizontal;
                case AlignmentPosition.Vertical:
                    return GoogleAnalyticsConsts.GALabel_Distribute_Vertical;
                default:
                    return "Top";
            }
        }

        /// <summary>
        /// Only Milimeter (spelled as in the enum) is checked. Every other Unit value reports
        /// "Inch".
        /// </summary>
        public static string GetUnitKind(ScanCanvas.Geometry.UnitConverter.Unit unit)
        {
            if (unit == ScanCanvas.Geometry.UnitConverter.Unit.Milimeter)
                return "mm";
            return "Inch";
        }

        /// <summary>
        /// BringForward, BringToFront and SendBackward are named. SendToBack and any other
        /// ArrangeKind value give "SendToBack".
        /// </summary>
        public static string GetArrangeKindString(LayerTreeViewModel.ArrangeKind ak)
        {
            switch (ak)
            {
                case LayerTreeViewModel.ArrangeKind.BringForward:
                    return "BringForward";
                case LayerTreeViewModel.ArrangeKind.BringToFront:
                    return "BringToFront";
                case LayerTreeViewModel.ArrangeKind.SendBackward:
                    return "SendBackward";
                default:
                    return "SendToBack";
            }
        }

        /// <summary>
        /// OverlapRemove is reported as "RemoveOverlapped". Weld and any other PathfinderKind value
        /// fall through to "Weld".
        /// </summary>
        public static string GetPathfinderKindString(PathfinderKind pk)
        {
            switch (pk)
            {
                case PathfinderKind.Divide:
                    return "Divide";
                case PathfinderKind.OverlapRemove:
                    return "RemoveOverlapped";
                case PathfinderKind.Subtract:
                    return "Subtract";
                default:
                    return "Weld";
            }
        }

        /// <summary>
        /// This is an extension on MajorShapeTypes, so it is called as
        /// type.GetSelectedObjectCategory(). Logo maps to the Words category. Any value not listed
        /// maps to Shapes.
        /// </summary>
        public static string GetSelectedObjectCategory(this MajorShapeTypes type)
        {
            switch (type)
            {
                case MajorShapeTypes.Border:
                    return GoogleAnalyticsConsts.GACategory_PC_ObjectPanel_Borders;
                case MajorShapeTypes.Logo:
                    return GoogleAnalyticsConsts.GACategory_PC_ObjectPanel_Words;
                case MajorShapeTypes.Stamp:
                    return GoogleAnalyticsConsts.GACategory_PC_ObjectPanel_Stamp;
                case MajorShapeTypes.Rhinestone:
                    return GoogleAnalyticsConsts.GACategory_PC_ObjectPanel_Rhinestone;
                case MajorShapeTypes.LineEmbossing:
                    return GoogleAnalyticsConsts.GACategory_PC_ObjectPanel_LineEmbossing;
                case MajorShapeTypes.RegionEmbossing:
                    return GoogleAnalyticsConsts.GACategory_PC_ObjectPanel_RegionEmbossing;
                case MajorShapeTypes.Foiling:
                    return GoogleAnalyticsConsts.GACategory_PC_ObjectPanel_Foiling;
                case MajorShapeTypes.RollFeeder:
                    return GoogleAnalyticsConsts.GACategory_PC_ObjectPanel_RollFeeder;
                case MajorShapeTypes.Perforating:
                    return GoogleAnalyticsConsts.GACategory_PC_ObjectPanel_Perforating;
                default:
                    return GoogleAnalyticsConsts.GACategory_PC_ObjectPanel_Shapes;
            }
        }

        /// <summary>
        /// EditArea maps to ArtboardPC, Layer to LayersPC and Rhinestone to the control-panel
        /// RhinestonePC. Every other ControlModeTypes value gives PropertiesPC.
        /// </summary>
        public static string GetSelectedControlCategory(ControlModeTypes type)
        {
            switch (type)
            {
                case ControlModeTypes.Edit:
                    return GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit;
                case ControlModeTypes.EditArea:
                    return GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Artboard;
                case ControlModeTypes.Layer:
                    return GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Layers;
                case ControlModeTypes.Rhinestone:
                    return GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Rhinestone;
                default:
                    return GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Properties;
            }
        }

        /// <summary>
        /// NONE is named explicitly and is also the default, so every unnamed ArrangementPatterns
        /// value reports "None" as well.
        /// </summary>
        public static string GetRhinestoneArrangementLabel(ScanCanvas.Rhinestone.RhinestoneManager.ArrangementPatterns pattern)
        {
            switch (pattern)
            {
                case ScanCanvas.Rhinestone.RhinestoneManager.ArrangementPatterns.NONE:
                    return GoogleAnalyticsConsts.GALabel_RS_Pattern_None;
                case ScanCanvas.Rhinestone.RhinestoneManager.ArrangementPatterns.OUTLINE:
                    return GoogleAnalyticsConsts.GALabel_RS_Pattern_Outline;
                case ScanCanvas.Rhinestone.RhinestoneManager.ArrangementPatterns.GRID:
                    return GoogleAnalyticsConsts.GALabel_RS_Pattern_Grid;
                case ScanCanvas.Rhinestone.RhinestoneManager.ArrangementPatterns.CONTOUR:
                    return GoogleAnalyticsConsts.GALabel_RS_Pattern_Contour;
                case ScanCanvas.Rhinestone.RhinestoneManager.ArrangementPatterns.CIRCULAR:
                    return GoogleAnalyticsConsts.GALabel_RS_Pattern_Circular;
                case ScanCanvas.Rhinestone.RhinestoneManager.ArrangementPatterns.HYBRID:
                    return GoogleAnalyticsConsts.GALabel_RS_Pattern_Hybrid;
                default:
                    return GoogleAnalyticsConsts.GALabel_RS_Pattern_None;
            }
        }

        /// <summary>
        /// Spacing and Rectangle are named. Every other WeedBoxType gives the "Optimize the Weeding
        /// Lines" label.
        /// </summary>
        public static string GetWeedingBoxLabel(WeedBoxType type)
        {
            switch(type)
            {
                case WeedBoxType.Spacing:
                    return GoogleAnalyticsConsts.GALabel_WeedingBox_Style_Spacing;
                case WeedBoxType.Rectangle:
                    return GoogleAnalyticsConsts.GALabel_WeedingBox_Style_Rectangle;
                default:
                    return GoogleAnalyticsConsts.GALabel_WeedingBox_Style_Recursive;
            }
        }

        /// <summary>
        /// This is an extension on bool: flag.GetOnOffLabel() gives "OFF" for false and "ON" for
        /// true.
        /// </summary>
        public static string GetOnOffLabel(this bool value)
        {
            if (!value)
                return GoogleAnalyticsConsts.GALabel_OFF;
            return GoogleAnalyticsConsts.GALabel_ON;
        }

        /// <summary>
        /// The result is an action string, not a label. It is built here as a literal rather than
        /// taken from GoogleAnalyticsConsts. All and every unnamed PDFExportMode value give "Export
        /// PDF - all". ImageOnly gives "Export PDF - images".
        /// </summary>
        public static string GetExportPDFAction(this PDFExportMode mode)
        {
            switch (mode)
            {
                case PDFExportMode.All:
                    return "Export PDF - all";
                case PDFExportMode.ImageOnly:
                    return "Export PDF - images";
                default:
                    return "Export PDF - all";
            }
        }

        /// <summary>
        /// Each HelpURLType maps to the matching online-help action. For example, PrintToCut gives
        /// "OnlineHelpPrint2Cut" and VBK gives "OnlineHelpVinylBlade". Any type not named gives
        /// "SupportPage".
        /// </summary>
        public static string GetHelpURLAction(this Utils.HelpURLType type)
        {
            switch(type)
            {
                case Utils.HelpURLType.QRG:
                    return GoogleAnalyticsConsts.GAAction_OnlineQRG;
                case Utils.HelpURLType.VideoTutorial:
                    return GoogleAnalyticsConsts.GAAction_OnlineVideo;
                case Utils.HelpURLType.Rhinestone:
                    return GoogleAnalyticsConsts.GAAction_OnlineHelpRhinestone;
                case Utils.HelpURLType.Sticker:
                    return GoogleAnalyticsConsts.GAAction_OnlineHelpSticker;
                case Utils.HelpURLType.EIT:
                    return GoogleAnalyticsConsts.GAAction_OnlineHelpEIT;
                case Utils.HelpURLType.RollFeeder:
                    return GoogleAnalyticsConsts.GAAction_OnlineHelpRollFeeder;
                case Utils.HelpURLType.Perforating:
                    return GoogleAnalyticsConsts.GAAction_OnlineHelpPerforating;
                case Utils.HelpURLType.PrintToCut:
                    return GoogleAnalyticsConsts.GAAction_OnlineHelpPrint2Cut;
                case Utils.HelpURLType.VBK:
                    return GoogleAnalyticsConsts.GAAction_OnlineHelpVinylBlade;
                default:
                    return GoogleAnalyticsConsts.GAAction_SupportPage;
            }
        }

        /// <summary>
        /// This is called as service.TrackError(category, code). It sends the given category, the
        /// fixed "Error" action, the code's ToString() text as the label and 1 as the last
        /// argument. Because service is dereferenced directly, a null service throws
        /// NullReferenceException.
        /// </summary>
        public static void TrackError(this IGoogleAnalyticsService service, string category, ErrorCode code)
        {
            service.TrackEvent(category, GoogleAnalyticsConsts.GAAction_Error, code.ToString(), 1);
        }
    }
}
