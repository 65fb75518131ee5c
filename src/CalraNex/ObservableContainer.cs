/*
 * Concrete ObservableObject with no predefined options, whose public methods forward to the base
 * class's option registration and notification.
 */
namespace CalraNex
{
	public class ObservableContainer : ObservableObject
	{
		protected override void initObserverOptions()
		{
		}

		public void AddObservableOption(string optionKey)
		{
			base.AddObservableOption(optionKey);
		}

		public void notifyObservers(string optionKey)
		{
			base.notifyObservers(optionKey);
		}
	}
}
