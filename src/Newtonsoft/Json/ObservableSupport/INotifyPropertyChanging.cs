/*
 * Exposes one PropertyChanging event typed by this namespace's own handler delegate.
 */
namespace Newtonsoft.Json.ObservableSupport
{
	public interface INotifyPropertyChanging
	{
		event PropertyChangingEventHandler PropertyChanging;
	}
}
