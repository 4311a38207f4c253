// Stand-in for SRDebugger's internal types (SRDebugger.Internal: BugReport, ConsoleEntry, OptionDefinition; CircularBuffer.CircularBuffer<T>) that its service interfaces name; nothing uses them.
namespace SRDebugger.Internal
{
	public class BugReport
	{
	}

	public class ConsoleEntry
	{
	}

	public class OptionDefinition
	{
	}
}

namespace CircularBuffer
{
	public class CircularBuffer<T>
	{
	}
}
