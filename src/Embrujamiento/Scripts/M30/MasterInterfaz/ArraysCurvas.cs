/*
 * Wraps a Unity AnimationCurve with a description string. Copies are made by rebuilding the
 * keyframes one by one, so edits to a copy leave its source alone. The curve-taking constructor
 * and Clone both produce a Curva with the source's wrap modes. CloneAnimationCurve returns a bare
 * curve, either a straight copy or one with the values in reverse order.
 */
using System;

using UnityEngine;

[Serializable]

public class Curva
{
    public AnimationCurve	curva;
    public string			descrip;

    /// <summary>
    /// The default is an ease-in-out from (0,0) to (1,1) with Default wrap modes.
    /// </summary>
    public Curva() { descrip = "sin descripcion"; curva = AnimationCurve.EaseInOut(0, 0, 1, 1); curva.postWrapMode = WrapMode.Default; curva.preWrapMode = WrapMode.Default; }
    public Curva(string descrip, AnimationCurve curva)
    {
        this.descrip = descrip;

        // A null curve falls back to the same ease-in-out default as the parameterless
        // constructor.
        if (curva == null) { this.curva = AnimationCurve.EaseInOut(0, 0, 1, 1); this.curva.postWrapMode = WrapMode.Default; this.curva.preWrapMode = WrapMode.Default; }
        else
        {
            // Only time, value and the two tangents of each key are carried over, and the wrap
            // modes are copied afterwards.
            int numKeys = curva.keys.Length;
            Keyframe[] newKeys = new Keyframe[numKeys];
            for (int i = 0; i < numKeys; i++)
            {
                Keyframe kf = curva.keys[i];
                newKeys[i] = new Keyframe(kf.time, kf.value, kf.inTangent, kf.outTangent);
            }
            this.curva = new AnimationCurve(newKeys);
            this.curva.postWrapMode = curva.postWrapMode;
            this.curva.preWrapMode  = curva.preWrapMode;
        }
    }

    /// <summary>
    /// The keys are copied here and again in the constructor it calls, but that constructor takes
    /// its wrap modes from the temporary curve, which has defaults, so the two lines after it are
    /// what carry the source's wrap modes over.
    /// </summary>
    public Curva Clone()
    {
        int numKeys = curva.keys.Length;
        Keyframe[] newKeys = new Keyframe[numKeys];
        for (int i = 0; i < numKeys; i++)
        {
            Keyframe kf = curva.keys[i];
            newKeys[i] = new Keyframe(kf.time, kf.value, kf.inTangent, kf.outTangent);
        }
        Curva clCurva = new Curva(descrip, new AnimationCurve(newKeys));
        clCurva.curva.postWrapMode = curva.postWrapMode;
        clCurva.curva.preWrapMode = curva.preWrapMode;
        return clCurva;
    }

    /// <summary>
    /// Returns a plain AnimationCurve without the description; the straight copy keeps the wrap
    /// modes.
    /// </summary>
    public AnimationCurve CloneAnimationCurve(bool reverse = false)
    {
        if (!reverse)
        {
            int numKeys = curva.keys.Length;
            Keyframe[] newKeys = new Keyframe[numKeys];
            for (int i = 0; i < numKeys; i++)
            {
                Keyframe kf = curva.keys[i];
                newKeys[i] = new Keyframe(kf.time, kf.value, kf.inTangent, kf.outTangent);
            }
            return new AnimationCurve(newKeys) { postWrapMode = curva.postWrapMode, preWrapMode = curva.preWrapMode };
        }
        else // new anim curve reversed in y
        {
            Keyframe[] srcKeys = curva.keys;
            int numKeys = srcKeys.Length;
            Keyframe[] newKeys = new Keyframe[numKeys];
            for (int i = 0; i < numKeys; i++)
            {
                // Each key keeps its own time but takes the value from the mirrored index, so keys
                // (0,0), (0.5,0.2), (1,1) become (0,1), (0.5,0.2), (1,0).
                int i1  = numKeys - i - 1;
                float t = srcKeys[i].time;
                float v = srcKeys[i1].value;
                newKeys[i] = new Keyframe(t, v);
            }

            AnimationCurve rCurva = new AnimationCurve(newKeys);

            // Tangents are not copied from the source; each one is recomputed with SmoothTangents
            // at weight 0, and the wrap modes stay at the AnimationCurve defaults.
            for (int i = 0; i < newKeys.Length; i++)
            {
                rCurva.SmoothTangents(i, 0);
            }

            return rCurva;
        }
    }
}
