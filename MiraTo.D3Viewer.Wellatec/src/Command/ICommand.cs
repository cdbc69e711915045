/*
 * Declares a command executed with both its invoker and its receiver object.
 */
namespace MiraTo.D3Viewer.Wellatec.Command
{
	public interface ICommand
	{
		void Execute( object invoker, object receiver );
	}
}
