/*
 * Exposes one CollectionChanged event typed by this namespace's own handler delegate.
 */
namespace Newtonsoft.Json.ObservableSupport
{
	public interface INotifyCollectionChanged
	{
		event NotifyCollectionChangedEventHandler CollectionChanged;
	}
}
