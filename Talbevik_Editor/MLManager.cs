using System.Collections.Generic;
using System.Linq;

namespace Talbevik_Editor
{
    /// <summary>
    /// A first-in, first-out queue of byte arrays. Pop returns the front array, or null once the
    /// queue is empty.
    /// </summary>
    public class MLManager {
        public List<byte[]> MLFileConfigs;

        public MLManager() {
            this.MLFileConfigs = new List<byte[]>();
        }
        public byte[] Pop() {
            byte[] ret = this.MLFileConfigs.FirstOrDefault();
            // Replaces the list with a new one holding every item but the first.
            this.MLFileConfigs = this.MLFileConfigs.Skip(1).ToList();
            return ret;
        }
    }
}
