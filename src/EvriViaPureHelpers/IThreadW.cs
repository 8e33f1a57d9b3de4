/*
 * Minimal handle for a thread that can be named and then started.
 */
namespace EvriVia.PureHelpers
{
	public interface IThreadW
	{
		string Name { get; set; }
		void Start();
	}
}
