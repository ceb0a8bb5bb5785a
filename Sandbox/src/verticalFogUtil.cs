/*
 * Turns a camera's output into a fogged image by running it through fogMat. At start and every
 * frame, it finds the direction and length from the camera to each of the four corners of the far
 * clip plane. It packs these four vectors into the rows of the _FrustumCornersWS matrix on the
 * material. The camera depth texture is turned on so that depth data is available when the
 * material is drawn.
 */
using UnityEngine;

    public class verticalFogUtil : MonoBehaviour
    {
        public Material fogMat;
        private Camera cam;
        
    void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
        {
            // Draws the whole source image through fogMat's shader into the destination.
            Graphics.Blit(sourceTexture, destTexture, fogMat);
        }

        
        void Start()
        {
            cam = gameObject.GetComponent<Camera>();
            // Uses OR so any depth texture modes already set on the camera are kept.
            cam.depthTextureMode |= DepthTextureMode.Depth;
            CalcMatrixV2();
        }

        void Update()
        {
            // Runs every frame, so changes to the camera's position, rotation, field of view or
            // aspect reach the material.
            CalcMatrixV2();
        }

        /// <summary>
        /// Stores far-plane corner world positions, in the row order BL, UL, UR, BR.
        /// </summary>
        void CalcMatrix()
        {
            Matrix4x4 m = Matrix4x4.identity;

            Vector3 bl = cam.ViewportToWorldPoint(new Vector3(0, 0, cam.farClipPlane));
            Vector3 ul = cam.ViewportToWorldPoint(new Vector3(0, 1, cam.farClipPlane));
            Vector3 ur = cam.ViewportToWorldPoint(new Vector3(1, 1, cam.farClipPlane));
            Vector3 br = cam.ViewportToWorldPoint(new Vector3(1, 0, cam.farClipPlane));

            m.SetRow(0, bl);
            m.SetRow(1, ul);
            m.SetRow(2, ur);
            m.SetRow(3, br);

            fogMat.SetMatrix("_FrustumCornersWS", m);
        }


        void CalcMatrixV2()
        {
            Matrix4x4 m = Matrix4x4.identity;

            float halfFOV = cam.fieldOfView * 0.5f;
            // Half the width of the near plane. For example, with FOV 60, near 1 and aspect 1,
            // tan(30°) ≈ 0.577, so this gives about 0.577 along right.
            Vector3 v_right = transform.right * cam.nearClipPlane * Mathf.Tan(halfFOV * Mathf.Deg2Rad) * cam.aspect;
            Vector3 v_up = transform.up * cam.nearClipPlane * Mathf.Tan(halfFOV * Mathf.Deg2Rad);

            /*              上up
             *  topLeft  *   |      * topRight
             *              0 -> right
             *              |
             * bottomLeft * | * bottomRight
             * 
             * 法线normal是 n-0，up是up-0，right是right-0，画出一个平行四边行
             */

            Vector3 topLeft = (transform.forward * cam.nearClipPlane - v_right + v_up);
            // By similar triangles, the ray to a far-plane corner is far/near times the ray to the
            // near corner. With the example values, |(−0.577, 0.577, 1)| ≈ 1.291, and with far 100
            // that gives about 129.1. The frustum is symmetric, so all four corners share this
            // length.
            float camScale = topLeft.magnitude * cam.farClipPlane / cam.nearClipPlane;
            topLeft.Normalize();
            topLeft *= camScale;

            Vector3 topRight = (transform.forward * cam.nearClipPlane + v_right + v_up);
            topRight.Normalize();
            topRight *= camScale;

            Vector3 bottomRight = (transform.forward * cam.nearClipPlane + v_right - v_up);
            bottomRight.Normalize();
            bottomRight *= camScale;

            Vector3 bottomLeft = (transform.forward * cam.nearClipPlane - v_right - v_up);
            bottomLeft.Normalize();
            bottomLeft *= camScale;

            // The rows are camera-relative vectors, not world positions, in the order TL, TR, BR,
            // BL.
            m.SetRow(0, topLeft);
            m.SetRow(1, topRight);
            m.SetRow(2, bottomRight);
            m.SetRow(3, bottomLeft);

            fogMat.SetMatrix("_FrustumCornersWS", m);

        }

       
    }
