// Stand-in for the FXMaker effect scripts (NcCurveAnimation, NcParticleSystem): they keep their timings; no effect is drawn.
using UnityEngine;

public class NcCurveAnimation : MonoBehaviour
{
    public float m_fDurationTime;
}

public class NcParticleSystem : MonoBehaviour
{
    public float m_fStartDelayTime;
}
