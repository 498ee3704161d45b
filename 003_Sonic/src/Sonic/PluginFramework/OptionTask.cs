namespace Sonic.PluginFramework
{
	/// <summary>
	/// A plugin option task.
	/// </summary>
	public class OptionTask : ContentTask
	{
		/// <summary>
		/// Option tasks are kept in each plugin's OptionItems.
		/// </summary>
		public OptionTask()
		{
		}
	}
}
