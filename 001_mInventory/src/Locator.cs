/*
 * Wraps an Autofac container so callers can resolve services by type.
 */
using Autofac;

namespace mInventory
{ 
	public class Locator
	{
		IContainer container;
		ContainerBuilder containerBuilder;

		public Locator()
		{
		}

		public T Resolve<T>()
		{
			return container.Resolve<T>();
		}

	}
}
