/*
 * Pairs a mesh with its centroid point in one value-type struct.
 */
using UnityEngine;

namespace Exploder.Core {
	 
	public struct CutterMesh 
	{
		public Mesh mesh;
		public Vector3 centroid;

	}

}
