/*
 * Simulates one breast as a damped spring point that chases a rest position distBest along local
 * Z, then describes the surface as a ring-swept shape around that point. _update_physic moves the
 * world point, clamps it in local space and derives the current radius. It then converts the
 * centre and axes into mesh space using the pose saved by _save_recover. GetLocalPos uses the
 * transform-local values for the preview line, and GetLocalPosForVertex uses the mesh-space values
 * for dynamic vertices. Load and Save extend the base record with five floats.
 */
using UnityEngine;

public class PhysicBreast : PhysicBase {
    // result
    private float radiusNow = 0f;

    // settings
    public float radiusMin = 0.15f;
    public float radiusMax = 0.25f;
    public float distBest = 0.15f;
    public float stiffness = 0.03f;
    public float spring = 0.8f;

    // current
    private Vector3 spdWorld = Vector3.zero;
    private Vector3 cenWorld = Vector3.zero;
    /// <summary>
    /// cenLocalDraw is the clamped centre in this transform's space. cenLocal and cenZero are the
    /// centre and the rest origin in mesh space. cenLocalH is the part of cenLocal - cenZero that
    /// lies off the dirFront axis.
    /// </summary>
    private Vector3 cenLocalDraw = Vector3.zero;
    private Vector3 cenLocal = Vector3.zero;
    private Vector3 cenLocalH = Vector3.zero;
    private Vector3 cenLocalFromZero = Vector3.zero;
    private Vector3 dirRight = Vector3.zero;
    private Vector3 dirFront = Vector3.zero;
    private Vector3 cenZero = Vector3.zero;

    // save / recover
    private Vector3 posRecover = Vector3.zero;
    private Quaternion rotRecover = Quaternion.identity;

    // save / store initial value
    protected override void _save_recover() {
        // Mesh-space positions are later built from this stored offset and rotation rather than
        // from the current transform.
        posRecover = this.transform.position - trBase.position;
        rotRecover = this.transform.rotation;
    }

    // calculate position of physic object
    protected override void _update_physic() {
        Vector3 vPreDist = new Vector3(0f, 0f, distBest);
        Vector3 posBest = this.transform.TransformPoint(vPreDist);
        // Time is measured in 60 fps frames and capped at 2. Per-frame rates are raised to that
        // step count: stiffness 0.03 over 2 frames pulls in 1 - 0.97^2 = 0.0591 of the gap.
        float deltaTimeNow = Mathf.Min(2f, Time.deltaTime * 60f);
        float stiffnessNow = 1 - Mathf.Pow(1 - stiffness, deltaTimeNow);
        Vector3 force = (posBest - cenWorld) * stiffnessNow;
        // Gravity acts along world Y; the velocity is damped by spring^step before the centre
        // moves.
        force.y -= gravity * deltaTimeNow;
        spdWorld += force * deltaTimeNow;
        float springNow = Mathf.Pow(this.spring, deltaTimeNow);
        spdWorld *= springNow;
        cenWorld += spdWorld * deltaTimeNow;

        // The integration above runs regardless of density, so the centre is current when density
        // becomes non-zero; only the shape derivation is skipped.
        if (physic_mesh.density == 0f && physic_mesh.last_density == 0f) { // no use
            return;
        }

        cenLocalDraw = this.transform.InverseTransformPoint(cenWorld);
        // Depth along local Z is held between 10% and 70% of distBest, for example 0.015 to 0.105
        // when distBest is 0.15.
        if (cenLocalDraw.z < distBest * 0.1f) {
            cenLocalDraw.z = distBest * 0.1f;
        }
        else if (cenLocalDraw.z > distBest * 0.7f) {
            cenLocalDraw.z = distBest * 0.7f;
        }
        float maxDist = distBest * 1.5f;
        float distFromZ = cenLocalDraw.magnitude;
        if (distFromZ > maxDist) {
            cenLocalDraw = cenLocalDraw.normalized * maxDist;
            distFromZ = distBest;
        }

        // The radius shrinks as the centre moves away: rateRadius 0 gives radiusMax and 1 gives
        // radiusMin.
        float rateRadius = Mathf.Clamp(distFromZ, 0, maxDist) / maxDist;
        radiusNow = (radiusMin * rateRadius) + (radiusMax * (1 - rateRadius));

        // cenLocal is the stored offset plus the clamped centre turned by the start rotation, all
        // rotated by qWorld2Local. cenZero is the same without the centre offset.
        cenZero = physic_mesh.qWorld2Local * (posRecover + Vector3.zero);
        cenLocal = physic_mesh.qWorld2Local * (posRecover + rotRecover * cenLocalDraw);
        cenLocalFromZero = cenLocal - cenZero;

        // convert direction to object local
        dirRight = physic_mesh.qWorld2Local * rotRecover * Vector3.right;
        dirFront = physic_mesh.qWorld2Local * rotRecover * Vector3.forward;

        // separate horizontal component
        Vector3 horizontal = Vector3.Dot(dirFront, cenLocalFromZero) * dirFront;
        cenLocalH = cenLocalFromZero - horizontal;
    }

    // update preview line
    protected override void _update_line() {
        if (line == null) {
            return;
        }
        // Eight rings of 101 points. j from 0 to 100 maps rateH from -1 to 1, so each ring closes
        // on itself; j = 50 gives rateH 0.
        line.SetVertexCount(101 * 8);
        float[] rateV = { 0.95f, 0.75f, 0.5f, 0.25f, 0.00f, -0.33f, -0.66f, -1f };
        for (int i = 0; i < 8; i++) {
            float rateVNow = rateV[i];
            for (int j = 0; j < 101; j++) {
                line.SetPosition(i * 101 + j, GetLocalPos(((float)j / 50f) - 1f, rateVNow));
            }
        }
    }

    // get calculated local position
    public override Vector3 GetLocalPos(float rateH, float rateV) {
        // rateH from -1 to 1 sweeps a full circle. For rateV >= 0, a value of 0 gives the full
        // radius at the centre depth, and 1 gives a point radiusNow in front of the centre.
        float rateAngle = rateH * Mathf.PI;
        Vector2 dirHorizontal = new Vector2(Mathf.Cos(rateAngle), Mathf.Sin(rateAngle));
        // A negative rateV fills the surface between the local origin and the centre. ocon scales
        // the depth from 0 at -1 up to 1 at 0. At rateV -1, acon is 0, so both radii equal
        // radiusMin and the ring sits at depth 0.
        if (rateV < 0) {
            // fill top
            Vector2 cenTop = new Vector2(cenLocalDraw.x, cenLocalDraw.y);
            float distTopCenter = cenTop.magnitude;
            float ocon = (Mathf.Sin(rateV * Mathf.PI * 0.5f) + 1);
            float acon = Mathf.Cos(rateV * Mathf.PI * 0.5f);
            float topZ = cenLocalDraw.z * ocon;
            float topInner = radiusNow - distTopCenter - this.radiusMin;
            topInner = (acon * topInner) + radiusMin;
            float topOuter = radiusNow + distTopCenter - this.radiusMin;
            topOuter = radiusMin + (acon * topOuter);
            // Normalize leaves a near-zero vector at zero, so topMove is zero when the centre lies
            // on the Z axis.
            cenTop.Normalize();
            Vector2 topMove = cenTop * (topOuter - topInner) * 0.5f;
            float topRadius = (topOuter + topInner) * 0.5f;
            return new Vector3(topMove.x + dirHorizontal.x * topRadius, topMove.y + dirHorizontal.y * topRadius, topZ);
        }
        else {
            float radiusRate = radiusNow * Mathf.Cos(rateV * Mathf.PI * 0.5f);
            return new Vector3(
                cenLocalDraw.x + dirHorizontal.x * radiusRate,
                cenLocalDraw.y + dirHorizontal.y * radiusRate,
                cenLocalDraw.z + Mathf.Sin(rateV * Mathf.PI * 0.5f) * radiusNow);
        }
    }

    // get calculated local position for vertex
    public override Vector3 GetLocalPosForVertex(float rateH, float rateV) {
        // Mesh-space counterpart of GetLocalPos: rateH becomes an angle in degrees around dirFront
        // applied to dirRight, and cenLocalH replaces the XY offset.
        float angle = rateH * 180f;
        Vector3 horizontal = Quaternion.AngleAxis(angle, dirFront) * dirRight;
        if (rateV < 0) {
            // fill top
            float distTopCenter = cenLocalH.magnitude;
            float ocon = (Mathf.Sin(rateV * Mathf.PI * 0.5f) + 1);
            float acon = Mathf.Cos(rateV * Mathf.PI * 0.5f);
            float topInner = radiusNow - distTopCenter - this.radiusMin;
            topInner = (acon * topInner) + radiusMin;
            float topOuter = radiusNow + distTopCenter - this.radiusMin;
            topOuter = radiusMin + (acon * topOuter);
            float topRadius = (topOuter + topInner) * 0.5f;
            // The top fill moves from cenZero toward cenLocal by ocon, so rateV -1 lands on a ring
            // of radiusMin around cenZero.
            return cenZero + (horizontal * topRadius) + ((cenLocal - cenZero) * ocon);
        }
        else {
            float radiusRate = radiusNow * Mathf.Cos(rateV * Mathf.PI * 0.5f);
            return cenLocal + (horizontal * radiusRate) + (dirFront * Mathf.Sin(rateV * Mathf.PI * 0.5f) * radiusNow);
        }
    }

    // load physic base setting
    public override bool Load() {
        if (!base.Load()) {
            return false;
        }

        // Five floats follow the base record, in the order Save writes them.
        this.radiusMin = br.ReadSingle();
        this.radiusMax = br.ReadSingle();
        this.distBest = br.ReadSingle();
        this.stiffness = br.ReadSingle();
        this.spring = br.ReadSingle();

        return true;
    }

    // save physic base setting, as Load reads it
    public override void Save(System.IO.BinaryWriter bw) {
        base.Save(bw);
        bw.Write(this.radiusMin);
        bw.Write(this.radiusMax);
        bw.Write(this.distBest);
        bw.Write(this.stiffness);
        bw.Write(this.spring);
    }
}
