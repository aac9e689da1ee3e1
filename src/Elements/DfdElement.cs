/*
 * Base for writable elements; Write blocks on the asynchronous WriteAsync.
 */
using System.Threading.Tasks;

namespace DfdIO.Elements
{
	public abstract class DfdElement
	{
		public abstract Task WriteAsync(IDfdWriter writer);

		public void Write(IDfdWriter writer)
		{
			WriteAsync(writer).Wait();
		}
	}
}
