namespace Dralevio.Client.Configuration.GarmeVan
{
	/// <summary>
	/// Command interface. Simple as that.
	/// </summary>
	interface ICommand
	{
		/// <summary>
		/// Runs the command's action.
		/// </summary>
		void Execute();
	}
}
