/*
 * Simulates a cloak as eight damped spring points and builds a surface through them with
 * Catmull-Rom curves. Each point chases a rest position from _make_best_local. Even indices are
 * left points and odd indices right points: 0/1 at half offset, 2/3 at full offset, 4/5 at 1.5
 * times the offset, and 6/7 are 2/3 widened to twice the x. _update_physic moves the points in
 * world space. It then stores them in local space for the preview line, and in mesh space with the
 * rest origin as cenLocal[8] for the vertices.
 */
using UnityEngine;

public class PhysicCloak : PhysicBase {
    // settings
    public float angleX = 0f;
    public float width = 1f;
    public float length = 1f;
    public float stiffness = 0.09f;
    public float spring = 0.8f;

    // current
    private Vector3[] spdWorld = new Vector3[8];
    private Vector3[] cenWorld = new Vector3[8];
    /// <summary>
    /// Never cleared here, so the rest shape is rebuilt every frame and follows changes to width,
    /// length and angleX.
    /// </summary>
    private bool make_best_local = true;
    private Vector3[] bestLocal = new Vector3[8];
    private Vector3[] cenLocal = new Vector3[9];
    private Vector3[] cenLocalDraw = new Vector3[8];

    // save / recover
    private Vector3 posRecover = Vector3.zero;
    private Quaternion rotRecover = Quaternion.identity;

    // save / store initial value
    protected override void _save_recover() {
        posRecover = this.transform.position - trBase.position;
        rotRecover = this.transform.rotation;
    }

    // make best local
    private void _make_best_local() {
        // best local position
        bestLocal[3] = new Vector3(width, -length * Mathf.Cos(angleX), length * Mathf.Sin(angleX));
        bestLocal[2] = bestLocal[3];
        bestLocal[2].x = -bestLocal[2].x;
        bestLocal[1] = bestLocal[3] * 0.5f;
        bestLocal[0] = bestLocal[1];
        bestLocal[0].x = -bestLocal[0].x;
        bestLocal[5] = bestLocal[3] * 1.5f;
        bestLocal[4] = bestLocal[5];
        bestLocal[4].x = -bestLocal[4].x;
        bestLocal[6] = bestLocal[2];
        bestLocal[7] = bestLocal[3];
        bestLocal[6].x *= 2f;
        bestLocal[7].x *= 2f;
    }

    // calculate position of physic object
    protected override void _update_physic() {
        if (make_best_local) {
            _make_best_local();
        }

        // Same integration as a single spring point, applied to each point, with no cap on the
        // step count.
        float deltaTimeNow = Time.deltaTime * 60f;
        float stiffnessNow = 1 - Mathf.Pow(1 - stiffness, deltaTimeNow);
        float springNow = Mathf.Pow(this.spring, deltaTimeNow);
        for (int idx = 0; idx < 8; idx++) {
            Vector3 wpos = this.transform.TransformPoint(bestLocal[idx]);
            Vector3 force = (wpos - cenWorld[idx]) * stiffnessNow;
            force.y -= gravity * deltaTimeNow;
            spdWorld[idx] += force * deltaTimeNow;
            spdWorld[idx] *= springNow;
            cenWorld[idx] += spdWorld[idx] * deltaTimeNow;
        }

        if (physic_mesh.density == 0f && physic_mesh.last_density == 0f) { // no use
            return;
        }

        for (int idx = 0; idx < 8; idx++) {
            cenLocalDraw[idx] = this.transform.InverseTransformPoint(cenWorld[idx]);
            // Points are kept at or in front of the local XY plane, with z >= 0.
            if (cenLocalDraw[idx].z < 0f) {
                cenLocalDraw[idx].z = 0f;
            }
            cenLocal[idx] = physic_mesh.qWorld2Local * (posRecover + rotRecover * cenLocalDraw[idx]);
        }
        cenLocal[8] = physic_mesh.qWorld2Local * posRecover;
    }

    // update preview line
    protected override void _update_line() {
        if (line == null) {
            return;
        }
        // 121 grid points (11 by 11) plus four extra points at rateH ±2 and rateV 1.5, 125 in all.
        line.SetVertexCount(125);
        for (int v = 0; v < 11; v++) {
            float rateVertical = v * 0.1f;
            for (int h = 0; h < 11; h++) {
                line.SetPosition(v * 11 + h, GetLocalPos(-1f + h * 0.2f, rateVertical));
            }
        }
        line.SetPosition(121, GetLocalPos(-2f, 1));
        line.SetPosition(122, GetLocalPos(2f, 1));
        line.SetPosition(123, GetLocalPos(-1f, 1.5f));
        line.SetPosition(124, GetLocalPos(1f, 1.5f));
    }

    // get calculated local position
    public override Vector3 GetLocalPos(float rateH, float rateV) {
        Vector3 leftCloak;
        // Each side's vertical curve takes the negated half point, the full point and the 1.5
        // point at rateV. The horizontal curve then runs through trueLeft, left, right and
        // trueRight, with rateH -1..1 mapped to 0..1; rateH 0 gives 0.5.
        Any.CatmullRomSecZero(out leftCloak, -cenLocalDraw[0], cenLocalDraw[2], cenLocalDraw[4], rateV);
        Vector3 rightCloak;
        Any.CatmullRomSecZero(out rightCloak, -cenLocalDraw[1], cenLocalDraw[3], cenLocalDraw[5], rateV);
        Vector3 cenCloak;
        Vector3 trueLeft = ((cenLocalDraw[6] - cenLocalDraw[2]) * rateV) + leftCloak;
        Vector3 trueRight = ((cenLocalDraw[7] - cenLocalDraw[3]) * rateV) + rightCloak;
        Any.CatmullRom(out cenCloak, trueLeft, leftCloak, rightCloak, trueRight, 0.5f + (rateH * 0.5f));
        return cenCloak;
    }

    // get calculated local position for vertex
    public override Vector3 GetLocalPosForVertex(float rateH, float rateV) {
        Vector3 leftCloak;
        // Mesh-space version that passes cenLocal[8], the rest origin, as an extra control point
        // before the full and 1.5 points.
        Any.CatmullRom(out leftCloak, -cenLocal[0], cenLocal[8], cenLocal[2], cenLocal[4], rateV);
        Vector3 rightCloak;
        Any.CatmullRom(out rightCloak, -cenLocal[1], cenLocal[8], cenLocal[3], cenLocal[5], rateV);
        Vector3 cenCloak;
        Vector3 trueLeft = ((cenLocal[6] - cenLocal[2]) * rateV) + leftCloak;
        Vector3 trueRight = ((cenLocal[7] - cenLocal[3]) * rateV) + rightCloak;
        Any.CatmullRom(out cenCloak, trueLeft, leftCloak, rightCloak, trueRight, 0.5f + (rateH * 0.5f));
        return cenCloak;
    }

    // load physic base setting
    public override bool Load() {
        // Only the base record is read; cloak settings keep their component values.
        if (!base.Load()) {
            return false;
        }

        return true;
    }
}
