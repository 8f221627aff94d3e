/*
 * Serializable struct wrapping an int array of reel indexes as one value.
 */
namespace IxdeTo.PokerWorld.Slots.Calculations
{
    [System.Serializable]
    public struct ReelIndexesSaveData
    {
        public int[] reelIndexes;

        public ReelIndexesSaveData(int[] reelIndexes)
        {
            this.reelIndexes = reelIndexes;
        }
    }
}
