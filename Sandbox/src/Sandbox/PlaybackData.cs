/*
 * Serializable replay record of version ids, mode, random seed and integer manipulation data.
 */
using System;
using System.Collections.Generic;

namespace Sandbox {
    [Serializable]
    public class PlaybackData
    {
        public int configVersionId;
        public int versionId;
        public int mode;
        public int randomSeed;
        public List<int> manipulationsData = new List<int>();
    }
}
