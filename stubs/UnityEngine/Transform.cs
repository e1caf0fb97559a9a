// Stand-in for the Unity engine (UnityEngine.Transform): not the engine; enough for the game's scripts to run.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentTr;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos = new Vector3(0, 0, 0);
        Quaternion localRot = new Quaternion(0, 0, 0, 1);
        Vector3 localScl = new Vector3(1, 1, 1);

        internal Transform() { }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }

        public Vector3 position
        {
            get { return parentTr == null ? localPos : parentTr.TransformPoint(localPos); }
            set { localPos = parentTr == null ? value : parentTr.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTr == null ? localRot : parentTr.rotation * localRot; }
            set { localRot = parentTr == null ? value : XMath.Inverse(parentTr.rotation) * value; }
        }

        /// <summary>
        /// The scales are multiplied axis by axis, ignoring rotations, whereas Unity takes the
        /// lossy scale from the whole world matrix, so rotated parents can give other values here.
        /// </summary>
        internal Vector3 lossyScale { get { return parentTr == null ? localScl : Vector3.Scale(parentTr.lossyScale, localScl); } }
        public Vector3 eulerAngles { get { return XMath.ToEuler(rotation); } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return XMath.Rotate(rotation, new Vector3(0, 0, 1)); } }
        public Vector3 right { get { return XMath.Rotate(rotation, new Vector3(1, 0, 0)); } }
        public Vector3 up { get { return XMath.Rotate(rotation, new Vector3(0, 1, 0)); } }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var m = XMath.TRS(localPos, localRot, localScl);
                return parentTr == null ? m : parentTr.localToWorldMatrix * m;
            }
        }

        internal Vector3 TransformPoint(Vector3 p)
        {
            var v = XMath.Rotate(localRot, Vector3.Scale(localScl, p));
            v = new Vector3(v.x + localPos.x, v.y + localPos.y, v.z + localPos.z);
            return parentTr == null ? v : parentTr.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentTr != null) p = parentTr.InverseTransformPoint(p);
            var v = XMath.Rotate(XMath.Inverse(localRot), new Vector3(p.x - localPos.x, p.y - localPos.y, p.z - localPos.z));
            return XMath.Div(v, localScl);
        }

        public void Rotate(Vector3 eulers) { localRot = localRot * Quaternion.Euler(eulers); }

        public void LookAt(Vector3 worldPosition)
        {
            var p = position;
            rotation = Quaternion.LookRotation(new Vector3(worldPosition.x - p.x, worldPosition.y - p.y, worldPosition.z - p.z));
        }

        public Transform parent
        {
            get { return parentTr; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTr) return;
            for (var t = p; t != null; t = t.parentTr)
                if (t == this) { Debug.LogError("SetParent: a transform can't be its own ancestor"); return; }
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            if (parentTr != null) parentTr.children.Remove(this);
            parentTr = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                localScl = p == null ? ws : XMath.Div(ws, p.lossyScale);
            }
            go.RefreshActive();
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t.parentTr) if (t == p) return true;
            return false;
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }
}
