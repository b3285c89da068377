/*
 * Holds read-only dewarp settings. The public constructor always turns dewarp on with the given
 * mount tilt and lens profile. The shared NoDewarp instance comes from the private constructor and
 * turns dewarp off, with a zero lens vector and NotApplicable tilt.
 */
using System.Windows.Media.Media3D;
using Telvonex.MediaEngine.Dewarp.Data;

namespace Telvonex.MediaEngine.Dewarp
{
public class DewarpConfiguration
{
    public static readonly DewarpConfiguration NoDewarp = new DewarpConfiguration();

    public DewarpConfiguration(TiltOrientation tiltOrientation, Vector3D lensProfile)
    {
        TiltOrientation = tiltOrientation;
        _lensProfile = lensProfile;
        UseDewarp = true;
    }

    private DewarpConfiguration()
    {
        _lensProfile = new Vector3D();
        TiltOrientation = TiltOrientation.NotApplicable;
        UseDewarp = false;
    }

    public Vector3D LensProfile => _lensProfile;
    public TiltOrientation TiltOrientation { get; }
    public bool UseDewarp { get; }

    private readonly Vector3D _lensProfile;
}
}
