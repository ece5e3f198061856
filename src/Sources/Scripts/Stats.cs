/*
 * Moves two marker bars toward the house's stats balance: SetStats stores targets and replays a
 * marker's animation when its target changes, while Update slides each marker horizontally toward
 * its target.
 */
using UnityEngine;

public class Stats : MonoBehaviour {

    public RectTransform m_MarkerInOut;
    public RectTransform m_MarkerPassAct;

    private Animation m_AnimationInOut;
    private Animation m_AnimationPassAct;
    private float m_TargetInOut;
    private float m_TargetPassAct;

    private void Awake() {
        m_AnimationInOut = m_MarkerInOut.GetComponent<Animation>();
        m_AnimationPassAct = m_MarkerPassAct.GetComponent<Animation>();
    }

    private void Update() {
        updateMarker(m_MarkerInOut, m_TargetInOut);
        updateMarker(m_MarkerPassAct, m_TargetPassAct);
    }

    private void updateMarker(RectTransform marker, float target) {
        Vector2 pos = marker.anchoredPosition;
        // Target is scaled by 40 and approached at 30 units per second: target 0.5 means x = 20,
        // reached from 0 in about 0.67 seconds.
        pos.x = Mathf.MoveTowards(pos.x, target * 40.0f, Time.deltaTime * 30.0f);
        marker.anchoredPosition = pos;
    }

    public void SetStats(float inout, float passact) {

        if (m_TargetInOut != inout) {
            m_AnimationInOut.Stop();
            m_AnimationInOut.Play();
        }
        m_TargetInOut = inout;

        if (m_TargetPassAct != passact) {
            m_AnimationPassAct.Stop();
            m_AnimationPassAct.Play();
        }
        m_TargetPassAct = passact;
    }
}
