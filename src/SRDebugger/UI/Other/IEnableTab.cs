/*
 * Interface exposing whether a tab is enabled, read-only.
 */
namespace SRDebugger.UI.Other {
	public interface IEnableTab {
		bool IsEnabled { get; }
	}
}
