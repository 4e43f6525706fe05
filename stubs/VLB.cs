// Stand-in for the volumetric light beam (VLB.VolumetricLightBeam): a behaviour that is enabled or not.
namespace VLB
{
    public class VolumetricLightBeam : UnityEngine.Behaviour { }
}
