/*
 * Declares the debugger's service contracts: bug reporting with completion and progress callbacks,
 * a console with counts, entries and an update event, a camera, the panel with visibility and
 * tabs, a trigger, a docked console, options scanning, PIN entry, pinned UI, profiling, and system
 * information. Each interface states only what callers can read or request, and results come back
 * through the delegates declared here.
 */
using System;
using System.Collections.Generic;
using SRDebugger.Internal;

namespace SRDebugger.Services {
	public delegate void BugReportCompleteCallback(bool didSucceed, string errorMessage);

	public delegate void BugReportProgressCallback(float progress);

	public delegate void ConsoleUpdatedEventHandler(IConsoleService console);

	public delegate void PinEntryCompleteCallback(bool validPinEntered);

	public interface IBugReportService {
		/// <summary>
		/// progressCallback is optional and defaults to null; completeHandler gets the success flag
		/// and an error message.
		/// </summary>
		void SendBugReport(BugReport report, BugReportCompleteCallback completeHandler, BugReportProgressCallback progressCallback = null);
	}

	public interface IConsoleService {
		event ConsoleUpdatedEventHandler Updated;
		int ErrorCount { get; }
		int WarningCount { get; }
		int InfoCount { get; }
		IList<ConsoleEntry> Entries { get; }
		IList<ConsoleEntry> AllEntries { get; }
		void Clear();
	}

	public interface IDebugCameraService {
		UnityEngine.Camera Camera { get; }
	}

	public interface IDebugPanelService {
		event Action<IDebugPanelService, bool> VisibilityChanged;
		bool IsLoaded { get; }
		bool IsVisible { get; set; }
		/// <summary>
		/// Nullable, so the panel can report that no default tab is active.
		/// </summary>
		DefaultTabs? ActiveTab { get; }
		void Unload();
		void OpenTab(DefaultTabs tab);
	}

	public interface IDebugTriggerService {
		bool IsEnabled { get; set; }
		PinAlignment Position { get; set; }
	}

	public interface IDockConsoleService {
		bool IsVisible { get; set; }
		bool IsExpanded { get; set; }
		ConsoleAlignment Alignment { get; set; }
	}

	public interface IOptionsService {
		ICollection<OptionDefinition> Options { get; }
		void Scan(object obj);
	}

	public interface IPinEntryService {
		bool IsShowingKeypad { get; }
		void ShowPinEntry(IList<int> requiredPin, string message, PinEntryCompleteCallback callback, bool allowCancel = true);

		/// <summary>
		/// The attribute's message says blockInput is ignored, and five-argument callers get a
		/// warning, not an error.
		/// </summary>
		[Obsolete("blockInput param is deprecated (and ignored), please use overload without it.")]
		void ShowPinEntry(IList<int> requiredPin, string message, PinEntryCompleteCallback callback, bool blockInput, bool allowCancel);
	}

	public interface IPinnedUIService {
		bool IsProfilerPinned { get; set; }
		/// <summary>
		/// order defaults to -1 when the caller gives no position.
		/// </summary>
		void Pin(OptionDefinition option, int order = -1);
		void Unpin(OptionDefinition option);
		bool HasPinned(OptionDefinition option);
	}

	public interface IProfilerService {
		float AverageFrameTime { get; }
		float LastFrameTime { get; }
		CircularBuffer.CircularBuffer<ProfilerFrame> FrameBuffer { get; }
	}

	public interface ISystemInfo {
		string Title { get; }
		object Value { get; }
		bool IsPrivate { get; }
	}

	public interface ISystemInformationService {
		IEnumerable<string> GetCategories();
		IList<ISystemInfo> GetInfo(string category);
		/// <summary>
		/// includePrivate defaults to false; the result maps a string key to an inner map of string
		/// keys to object values.
		/// </summary>
		Dictionary<string, Dictionary<string, object>> CreateReport(bool includePrivate = false);
	}

	/// <summary>
	/// Per-frame timings, stored as doubles.
	/// </summary>
	public struct ProfilerFrame {
		public double FrameTime;
		public double OtherTime;
		public double RenderTime;
		public double UpdateTime;
	}
}
