namespace EvriVia.Helpers
{
    using System.Linq;

    /// <summary>
    /// Lets a loader report the progress of its current item as a fraction from 0 to 1.
    /// </summary>
    public interface ILoadProgressCurrentItem
    {
        /// <summary>
        /// The loader is finding out what percentage of the work is done for the current item and an update is required.  Do any required analysis, and return a value between 0 and 1, inclusive
        /// </summary>
        float PercentageOfCurrentItem
        {
            get;
            set;
        }

        /// <summary>Give us your percentage that you've completed, and we'll return you a value between 0 and 1.  That works okay if you happen to know the total amount you need to install like a download, for instance.  You could ask for a specific percentage based on the amount downloaded so far.  (if the number of the current item is 7, and a total of 10 items, then who cares, becasue the number you report is in the range from 0 - 1...the min and max of your own min and max)<param name="iCompleted">You are the loader object and are instructed to tell the LOAD LIST object how far along you are, complete- wise.</param><param name="iTotal">You may need the total number to get a % done number, so here's the number supplied as a convenience to you.<returns><para>A value between 0 and 1.0, depending on how much progress has been made on this item.</para></returns></param></summary>
        float CurrentItemCompleted(int iCompleted, int iTotal);
    }
}
