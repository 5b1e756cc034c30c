namespace Selbelor.Tasks
{
	/// <summary>
	/// A unit of work run by TaskExecutor. Run starts it; Listeners are raised once when it is
	/// done, and Success tells how it went.
	/// </summary>
	public interface ITask
	{
		event TaskExecutor.OnTaskComplete Listeners;
		
		bool Success { get; }
		
		bool Run();
	}
}
