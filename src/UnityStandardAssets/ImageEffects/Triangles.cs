/*
 * Builds and caches meshes with one point-sized triangle for each cell of a totalWidth by
 * totalHeight grid. GetMeshes reuses the cache while all meshes exist and the cell count is
 * unchanged. Otherwise it splits the cells into chunks small enough for one mesh and builds each
 * chunk with GetMesh. Cleanup destroys the cached meshes.
 */
using System;
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    internal class Triangles
    {
        static private Mesh[] meshes = null;
        /// <summary>
        /// The cell count the cached meshes were built for; it is the cache key in GetMeshes.
        /// </summary>
        static int currentTris;

        public Triangles()
        {
        }

        private static bool HasMeshes()
        {
            if (meshes == null)
            {
                return false;
            }
            for (int i = 0; i < meshes.Length; ++i)
            {
                if (null == meshes[i])
                {
                    return false;
                }
            }
            return true;
        }

        private static void Cleanup()
        {
            if (meshes == null)
            {
                return;
            }
            for (int i = 0; i < meshes.Length; ++i)
            {
                if (null != meshes[i])
                {
                    UnityEngine.Object.DestroyImmediate(meshes[i]);
                    meshes[i] = null;
                }
            }
            meshes = null;
        }

        private static Mesh[]  GetMeshes(int totalWidth, int totalHeight)
        {
            // Only the product is compared, so a 4x2 grid would reuse meshes built for 2x4.
            if (HasMeshes() && currentTris == totalWidth * totalHeight) { return meshes; }

            // At most 21666 triangles, so one mesh holds no more than 64998 vertices.
            int maxTris = 65000 / 3;
            int totalTris = totalWidth * totalHeight;
            currentTris = totalTris;
            // For example, 50000 cells give ceil(50000/21666) = 3 meshes holding 21666, 21666 and
            // 6668 triangles.
            int meshCount = Mathf.CeilToInt((1.0f * totalTris) / (1.0f * maxTris));
            meshes = new Mesh[meshCount];

            int tris = 0;
            int i = 0;
            for (tris = 0; tris < totalTris; )
            {
                // The remaining count is clamped so the final mesh receives only the leftover
                // triangles.
                int meshTriangles = Mathf.FloorToInt(Mathf.Clamp(totalTris - tris, 0, maxTris));
                meshes[i] = GetMesh(meshTriangles, tris, totalWidth, totalHeight);
                ++i;
                tris += maxTris;
            }

            return meshes;
        }

        private static Mesh GetMesh(int triCount, int triOffset, int totalWidth, int totalHeight)
        {
            Mesh mesh = new Mesh();
            mesh.hideFlags = HideFlags.DontSave;
            Vector3[] vertices = new Vector3[triCount * 3];
            Vector2[] uvs = new Vector2[triCount * 3];
            Vector2[] uv2s = new Vector2[triCount * 3];
            int[] triangleIndices = new int[triCount * 3];
            for (int i = 0; i < triCount; ++i)
            {
                int i3 = i * 3;
                int i31 = i3 + 1;
                int i32 = i3 + 2;

                // The global cell index, so each chunk continues the grid where the previous one
                // stopped.
                int ind = triOffset + i;
                // Both divisions by totalWidth are integer divisions: with width 4 and height 2,
                // cell 5 gives x = 0.25 and y = 0.5.
                float x = Mathf.Floor(ind % totalWidth) / totalWidth; // x is [0... 1>
                float y = Mathf.Floor(ind / totalWidth) / totalHeight;

                // All three vertices share one clip-space-like position (x, y mapped to -1..1), so
                // the triangle has no area until something offsets the vertices using their uv
                // corners.
                vertices[i3] = vertices[i31] = vertices[i32] = new Vector3(x * 2.0f - 1.0f, y * 2.0f - 1.0f, 1.0f);

                // These uvs tell the triangle's three corners apart, since their positions are
                // identical.
                uvs[i3] = new Vector2(0.0f, 0.0f);
                uvs[i31] = new Vector2(1.0f, 0.0f);
                uvs[i32] = new Vector2(0.0f, 1.0f);

                // The second uv set carries the cell's 0..1 grid coordinate on every corner.
                uv2s[i3] = new Vector2(x, y);
                uv2s[i31] = new Vector2(x, y);
                uv2s[i32] = new Vector2(x, y);

                triangleIndices[i3] = i3;
                triangleIndices[i31] = i31;
                triangleIndices[i32] = i32;
            }

            mesh.vertices = vertices;
            mesh.triangles = triangleIndices;
            mesh.uv = uvs;
            mesh.uv2 = uv2s;

            return mesh;
        }
    }
}
