/*
 * Scrolls background layers at different rates against a camera's horizontal travel and tiles each
 * layer with copies. ParallaxService.Init gives each layer its own container, measures the layer's
 * children and clones the layer. InitPositions then anchors every container at the camera's
 * position. After that, each Move shifts each container by a fraction of the camera's travel and
 * re-tiles the copies whenever the lag crosses a whole layer width. Init must run before
 * InitPositions, and a layer's Move does nothing until InitPositions has given it a camera.
 */
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.mediation.impl;

namespace ALVIMEX.BounceIsland
{
    [System.Serializable]
    public class ParallaxLayer
    {
        public Transform layer;
        public float speed;
        /// <summary>
        /// Local-space rectangle of the layer's children packed as (minX, minY, maxX, maxY), filled
        /// by UpdateBounds.
        /// </summary>
        public Vector4 bounds;
        public float boundsWidth;
        public float boundsHeight;

        Transform container;        
        List<GameObject> wrappedParts = new List<GameObject>();
        Vector3 currentPosition;
        Vector3 startPosition;
        Camera cam;
        /// <summary>
        /// Tile offset last applied by Wrap; Move re-tiles only when its freshly computed offset
        /// differs from this.
        /// </summary>
        int lastWrapIdx = 0;

        public void SetContainer(Transform layerContainer)
        {
            container = layerContainer;
            layer.transform.parent = layerContainer;
        }

        /// <summary>
        /// Puts the container at the camera's x and y with z forced to 0, and keeps that point as
        /// the origin Move measures camera travel from.
        /// </summary>
        public void Init(Camera camera)
        {
            currentPosition = camera.transform.position;
            currentPosition.z = 0;

            container.transform.position = currentPosition;
            startPosition = currentPosition;       
            cam = camera;
        }

        public void UpdateBounds()
        {
            bounds = CalcBounds2D(layer);

            boundsWidth = Mathf.Abs(bounds.z - bounds.x);
            boundsHeight = Mathf.Abs(bounds.w - bounds.y);
        }

        /// <summary>
        /// Produces four parts, the layer itself plus three clones parented to the container, which
        /// Wrap(0) then spaces one boundsWidth apart.
        /// </summary>
        public void CreateWrap()
        {
            wrappedParts.Clear();
            wrappedParts.Add(layer.gameObject);

            GameObject original = layer.gameObject;

            for (int i = 0; i < 3; i++)
            {
                GameObject next = Object.Instantiate(original, Vector3.zero, Quaternion.identity) as GameObject;
                next.transform.parent = container;
                wrappedParts.Add(next);
            }

            Wrap(0);
        }

        public void Wrap(int idx)
        {
            for (int i = 0; i < wrappedParts.Count; i++)
            {
                // Part i sits at boundsWidth * (i + idx - 1): with width 20, idx 0 gives -20, 0,
                // 20, 40 and idx 1 gives 0, 20, 40, 60.
                wrappedParts[i].transform.localPosition = new Vector3(boundsWidth * (i + idx - 1), 0, 0);
            }

            lastWrapIdx = idx;
        }

        public void Reset()
        {
            cam = null;

            for (int i = 0; i < wrappedParts.Count; i++)
            {
                // Destroys every part, including the original layer object, not only the clones.
                Object.Destroy(wrappedParts[i]);
            }

            wrappedParts.Clear();
        }

        public void Move()
        {
            // Does nothing until Init supplies a camera, and again after Reset clears it.
            if (cam == null) return;

            float speedDelta = 30f;
            // Speed 0 gives ratio 1, so the container keeps pace with the camera; speed 30 gives
            // 0, so it stays put in the world; speed 15 gives 0.5, so 10 units of camera travel
            // move it 5.
            float parallaxRatio = (speedDelta - speed) / speedDelta;            

            float dis = (cam.transform.position.x - startPosition.x);
            float moveDis = dis * parallaxRatio;
            Vector3 newCamPos = startPosition;
            newCamPos.x = startPosition.x + moveDis;            
            container.transform.position = newCamPos;           

            // The container's x in camera space is how far it trails the camera, and dividing by
            // the width and flooring counts whole widths, e.g. a lag of 25 with width 20 gives 1.
            // The absolute value treats either direction the same.
            int idx = Mathf.FloorToInt(Mathf.Abs(cam.transform.InverseTransformPoint(container.transform.position).x / boundsWidth));
            
            
            if (idx != lastWrapIdx)
            {
                Wrap(idx);
            }
        }

        public static Vector4 CalcBounds2D(Transform target)
        {
            float minx = float.MaxValue;
            float maxx = float.MinValue;
            float miny = float.MaxValue;
            float maxy = float.MinValue;
            
            // Only direct children are measured, and each needs a Renderer. Their world boxes are
            // merged, then both corners are converted into the target's local space.
            foreach (Transform child in target)
            {
                var b = child.GetComponent<Renderer>().bounds;

                if (minx > b.min.x) minx = b.min.x;
                if (maxx < b.max.x) maxx = b.max.x;
                if (miny > b.min.y) miny = b.min.y;
                if (maxy < b.max.y) maxy = b.max.y;
            }
            
            var _min = target.InverseTransformPoint(new Vector3(minx, miny, 0));
            var _max = target.InverseTransformPoint(new Vector3(maxx, maxy, 0));

            return new Vector4(_min.x, _min.y, _max.x, _max.y);
        }

        public static void GizmosDrawBounds(Vector4 bounds)
        {
            float minx = bounds.x;
            float miny = bounds.y;
            float maxx = bounds.z;
            float maxy = bounds.w;

            // Turns the min and max corners into the center and size that DrawWireCube takes.
            var vSize = new Vector3(Mathf.Abs(maxx - minx), Mathf.Abs(maxy - miny), 0f);
            var vPos = new Vector3(minx + (vSize.x / 2f), miny + (vSize.y / 2f), 0f);
            Gizmos.DrawWireCube(vPos, vSize);
        }
    }

    public class ParallaxService : MonoBehaviour
    {
        public Transform container;
        public List<ParallaxLayer> layers;        

        bool IsInit = false;

        [Inject]
        public GameCamera gameCamera { get; set; }

        public void Init()
        {
            // Keeps repeated calls from creating extra containers and clones.
            if (IsInit) return;

            for (int i = 0; i < layers.Count; i++)
            {
                GameObject layerContainer = new GameObject("Layer" + i.ToString());
                layerContainer.transform.parent = container;

                // SetContainer must come first because CreateWrap parents the clones to this
                // container.
                layers[i].SetContainer(layerContainer.transform);
                layers[i].UpdateBounds();
                layers[i].CreateWrap();
            }

            IsInit = true;
        }

        public void InitPositions()
        {
            for (int i = 0; i < layers.Count; i++)
            {
                // Re-anchors each layer at the camera's current position, resetting the origin its
                // parallax is measured from.
                layers[i].Init(gameCamera.cam);
            }
        }

        public void Move()
        {
            for (int i = 0; i < layers.Count; i++)
            {
                layers[i].Move();
            }
        }

    }
    
}
