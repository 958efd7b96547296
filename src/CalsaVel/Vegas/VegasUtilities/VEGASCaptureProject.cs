/*
 * Data-contract shapes for a capture project: the project has a start and sources, each source has
 * a type, a name and clips, and each clip has a start and a file.
 */
using System.Runtime.Serialization;

namespace CalsaVel.Vegas.VegasUtilities
{
    [DataContract]
    public class VEGASCaptureClip
    {
        [DataMember] public long start;
        [DataMember] public string file;
    }

    [DataContract]	
    public class VEGASCaptureSource
    {
        [DataMember] public string type;
        [DataMember] public string name;
        [DataMember] public VEGASCaptureClip[] clips;
    }

    [DataContract]
    public class VEGASCaptureProject
    {
        [DataMember] public long start;
        [DataMember] public VEGASCaptureSource[] sources;
    }
}
