/*
 * Holds groups of preferences as plain classes whose properties carry a ProPreferenceAttribute
 * number, each group setting its defaults in a parameterless constructor. Most properties just
 * read and write a private field, but WriteToolWindowsToWorkspace is stored through Module1.
 * ManagedPreferencesSession keeps a per-session copy of the workspace group, taken either from
 * ProPrefs.WorkspacePreferences on first read or from the prefs passed to
 * UpdateWorkSpaceSessionPreference, so edits to scalar settings in the session leave the shared
 * object unchanged.
 */
using Microsoft.Win32;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TeltaTro.MelsaNex.Preferences
{
	/// <summary>
	/// Workspace save and backup settings; the attribute numbers are unique within the class but do
	/// not follow declaration order, e.g. 8 comes before 7.
	/// </summary>
	public class WorkspacePrefs
	{
		private bool _DocWindowPropertiesChanged;

		private bool _AutoSaveWorkspaceState;

		private uint _AutoSaveWorkspaceTime;

		private bool _BackupWorkSpace;

		private bool _SaveWorkspaceInteractive;

		private bool _SaveLocalIfMappedDrivePath;

		private int _SaveWorkspaceInteractiveOption;

		private bool _subscriptionRemainOffline;

		private List<string> _listRecOgrWebUrls;

		[ProPreferenceAttribute(3)]
		public bool DocWindowPropertiesChanged
		{
			get
			{
				return _DocWindowPropertiesChanged;
			}
			set
			{
				_DocWindowPropertiesChanged = value;
			}
		}

		[ProPreferenceAttribute(4)]
		public bool AutoSaveWorkspaceState
		{
			get
			{
				return _AutoSaveWorkspaceState;
			}
			set
			{
				_AutoSaveWorkspaceState = value;
			}
		}

		[ProPreferenceAttribute(5)]
		public uint AutoSaveWorkspaceTime
		{
			get
			{
				return _AutoSaveWorkspaceTime;
			}
			set
			{
				_AutoSaveWorkspaceTime = value;
			}
		}

		[ProPreferenceAttribute(6)]
		public bool BackupWorkspace
		{
			get
			{
				return _BackupWorkSpace;
			}
			set
			{
				_BackupWorkSpace = value;
			}
		}

		[ProPreferenceAttribute(8)]
		public bool SaveLocalIfMappedDrivePath
		{
			get
			{
				return _SaveLocalIfMappedDrivePath;
			}
			set
			{
				_SaveLocalIfMappedDrivePath = value;
			}
		}

		[ProPreferenceAttribute(7)]
		public bool WriteToolWindowsToWorkspace
		{
			get
			{
				// No backing field: the value lives behind Module1 as a short, and only exactly 1
				// reads as true, so any other stored value reads as false.
				return Module1.GetWriteToolWindowsToWor() == 1;
			}
			set
			{
				// Encodes true as 1 and false as 0 before passing it on.
				Module1.SetWriteToolWindowsToWor((short)(value ? 1 : 0));
			}
		}

		[ProPreferenceAttribute(1)]
		public bool SaveWorkspaceInteractive
		{
			get
			{
				return _SaveWorkspaceInteractive;
			}
			set
			{
				_SaveWorkspaceInteractive = value;
			}
		}

		[ProPreferenceAttribute(2)]
		public int SaveWorkspaceInteractiveOption
		{
			get
			{
				return _SaveWorkspaceInteractiveOption;
			}
			set
			{
				_SaveWorkspaceInteractiveOption = value;
			}
		}

		[ProPreferenceAttribute(9)]
		public bool SubscriptionRemainOffline
		{
			get
			{
				return _subscriptionRemainOffline;
			}
			set
			{
				_subscriptionRemainOffline = value;
			}
		}

		[ProPreferenceAttribute(10)]
		public List<string> RecentOgrWebUrls
		{
			get
			{
				return _listRecOgrWebUrls;
			}
			set
			{
				_listRecOgrWebUrls = value;
			}
		}

		/// <summary>
		/// Defaults: interactive save on, offline subscription on, autosave off with a time of 10,
		/// and an empty URL list, so RecentOgrWebUrls stays non-null until a caller assigns null.
		/// </summary>
		public WorkspacePrefs()
		{
			_DocWindowPropertiesChanged = false;
			_AutoSaveWorkspaceState = false;
			_AutoSaveWorkspaceTime = 10u;
			_BackupWorkSpace = false;
			_SaveWorkspaceInteractive = true;
			_SaveWorkspaceInteractiveOption = 0;
			_SaveLocalIfMappedDrivePath = false;
			_subscriptionRemainOffline = true;
			_listRecOgrWebUrls = new List<string>();
		}

		public WorkspacePrefs Clone()
		{
			// MemberwiseClone copies fields shallowly, so the scalar settings become independent
			// but the clone and the original share one RecentOgrWebUrls list, and a URL added
			// through either shows in both. WriteToolWindowsToWorkspace is shared as well, because
			// it reads Module1.
			return MemberwiseClone() as WorkspacePrefs;
		}
	}

	public class ManagedPreferencesSession
	{
		private WorkspacePrefs _workspacePrefs;

		[ProPreferenceAttribute(50)]
		public WorkspacePrefs WorkspacePreferences
		{
			get
			{
				// Lazy snapshot of the global workspace prefs, taken on first read rather than at
				// construction, so it includes any changes made to the global object before that
				// read.
				if (_workspacePrefs == null)
				{
					_workspacePrefs = ProPrefs.WorkspacePreferences.Clone();
				}
				return _workspacePrefs;
			}
		}

		public void UpdateWorkSpaceSessionPreference(WorkspacePrefs prefs)
		{
			// Replaces the session copy with a clone, so later scalar changes to prefs are not
			// seen here; prefs must not be null, or the Clone call throws.
			_workspacePrefs = prefs.Clone();
		}
	}

	/// <summary>
	/// Layer control display settings; the constructor turns on tooltips, removal confirmation,
	/// type icons, collapsing of inactive maps and friendly names read from the tab file, while
	/// hiding inactive maps and visibility start off.
	/// </summary>
	public class LayerControlPrefs
	{
		private bool _bShowToolTips;

		private bool _bCollapseInactiveMaps;

		private bool _bHideInactiveMaps;

		private bool _bConfirmLayerRemoval;

		private bool _bShowLayerTypeIcons;

		private bool _bIsLCVisible;

		private bool _bZoomToBestView;

		private bool _bShowFriendlyNames;

		private bool _bReadFriendlyNameFromTabFile;

		[ProPreferenceAttribute(1)]
		public bool ShowToolTips
		{
			get
			{
				return _bShowToolTips;
			}
			set
			{
				_bShowToolTips = value;
			}
		}

		[ProPreferenceAttribute(2)]
		public bool ConfirmLayerRemoval
		{
			get
			{
				return _bConfirmLayerRemoval;
			}
			set
			{
				_bConfirmLayerRemoval = value;
			}
		}

		[ProPreferenceAttribute(3)]
		public bool CollapseInactiveMaps
		{
			get
			{
				return _bCollapseInactiveMaps;
			}
			set
			{
				_bCollapseInactiveMaps = value;
			}
		}

		[ProPreferenceAttribute(4)]
		public bool HideInactiveMaps
		{
			get
			{
				return _bHideInactiveMaps;
			}
			set
			{
				_bHideInactiveMaps = value;
			}
		}

		[ProPreferenceAttribute(5)]
		public bool ShowLayerTypeIcons
		{
			get
			{
				return _bShowLayerTypeIcons;
			}
			set
			{
				_bShowLayerTypeIcons = value;
			}
		}

		[ProPreferenceAttribute(6)]
		public bool ShowFriendlyNames
		{
			get
			{
				return _bShowFriendlyNames;
			}
			set
			{
				_bShowFriendlyNames = value;
			}
		}

		[ProPreferenceAttribute(7)]
		public bool ReadFriendlyNameFromTabFile
		{
			get
			{
				return _bReadFriendlyNameFromTabFile;
			}
			set
			{
				_bReadFriendlyNameFromTabFile = value;
			}
		}

		[ProPreferenceAttribute(8)]
		public bool IsLCVisible
		{
			get
			{
				return _bIsLCVisible;
			}
			set
			{
				_bIsLCVisible = value;
			}
		}

		public LayerControlPrefs()
		{
			_bShowToolTips = true;
			_bCollapseInactiveMaps = true;
			_bHideInactiveMaps = false;
			_bConfirmLayerRemoval = true;
			_bShowLayerTypeIcons = true;
			_bIsLCVisible = false;
			_bZoomToBestView = false;
			_bShowFriendlyNames = true;
			_bReadFriendlyNameFromTabFile = true;
		}
	}

	/// <summary>
	/// Table list settings that default to sorting type 2, hidden and grouped.
	/// </summary>
	public class TableControlPrefs
	{
		private int _iSortingType;

		private bool _bIsTLVisible;

		private bool _bIsGrouped;

		[ProPreferenceAttribute(1)]
		public int SortingType
		{
			get
			{
				return _iSortingType;
			}
			set
			{
				_iSortingType = value;
			}
		}

		[ProPreferenceAttribute(2)]
		public bool IsTLVisible
		{
			get
			{
				return _bIsTLVisible;
			}
			set
			{
				_bIsTLVisible = value;
			}
		}

		[ProPreferenceAttribute(3)]
		public bool IsGrouped
		{
			get
			{
				return _bIsGrouped;
			}
			set
			{
				_bIsGrouped = value;
			}
		}

		public TableControlPrefs()
		{
			_iSortingType = 2;
			_bIsTLVisible = false;
			_bIsGrouped = true;
		}
	}

	/// <summary>
	/// Both block sizes start at 16384 and are typed short, so values above 32767 cannot be stored.
	/// </summary>
	public class TablePrefs
	{
		private short _defaultBlockSizeNative;

		private short _defaultBlockSizeNativeX;

		[ProPreferenceAttribute(1)]
		public short DefaultBlockSizeNative
		{
			get
			{
				return _defaultBlockSizeNative;
			}
			set
			{
				_defaultBlockSizeNative = value;
			}
		}

		[ProPreferenceAttribute(2)]
		public short DefaultBlockSizeNativeX
		{
			get
			{
				return _defaultBlockSizeNativeX;
			}
			set
			{
				_defaultBlockSizeNativeX = value;
			}
		}

		public TablePrefs()
		{
			_defaultBlockSizeNativeX = 16384;
			_defaultBlockSizeNative = 16384;
		}
	}
}
