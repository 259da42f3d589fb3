/*
 * Tests whether an edge type has every bit of the given flags set.
 */
namespace WelreVio.Controls.ProgramEditor.ConnectionLines {
	public static class ConnectionEdgeTypeExtensions {
		public static bool Includes(this ConnectionEdgeType type, ConnectionEdgeType flags) => (type & flags) == flags;
	}
}
