/*
 * Static extension helpers for Unity vectors, quaternions, bounds and colliders, none of which
 * keep state of their own. Vec3ToString/StringToVec3 and QuaternionToString/StringToQuaternion
 * share a prefixed, comma-separated, invariant-culture text form, and the parsers fall back to
 * zero or identity on a null, empty or wrongly prefixed string. The collider methods pick the box
 * or sphere overload from the runtime collider type. The box clamp walks the four edges with
 * ClosestPointOnLineSegment and keeps the nearest by SquaredDistanceXZ, the sphere test uses the
 * Vector2 SquaredDistance, and the sphere clamp uses Scale. RandomRange and RandomPos draw from
 * UnityEngine.Random.
 */
using UnityEngine;
using System;
using System.Globalization;

namespace MiveDor {
	/**
	 * Extension class fo vector 2 & 3.
	 */
	public static class VectorExtensions
	{
		/// <summary>
		/// Parses the VEC3 text form written by Vec3ToString; null, empty or unprefixed input
		/// yields zero rather than an error.
		/// </summary>
		public static Vector3 StringToVec3(this string vectorAsString)
		{
			if (vectorAsString == null || vectorAsString == string.Empty)
			{
				return Vector3.zero;
			}

			if (!vectorAsString.StartsWith ("VEC3(")) {
				return Vector3.zero;
			}
			// The text kept by SubstringAfterChar, with every trailing ')' trimmed, is what gets
			// split on commas.
			string value = vectorAsString.SubstringAfterChar ('(');
			value = value.TrimEnd (')');

			if (value == null)
				return Vector3.zero;

			// Each present part goes through float.Parse with the invariant culture, so the
			// decimal separator must be '.', an empty or malformed part throws FormatException,
			// and parts beyond the third are ignored.
			string[] parts = value.Split(',');

			// Starting from zero means two parts yield (x, y, 0) and one part yields (x, 0, 0).
			Vector3 result = Vector3.zero;

			if (parts.Length > 0)
			{
				result.x = float.Parse(parts[0], CultureInfo.InvariantCulture);
			}

			if (parts.Length > 1)
			{
				result.y = float.Parse(parts[1], CultureInfo.InvariantCulture);
			}

			if (parts.Length > 2)
			{
				result.z = float.Parse(parts[2], CultureInfo.InvariantCulture);
			}

			return result;
		}

		public static string Vec3ToString(this Vector3 obj)
		{
			// Seven fixed decimals with the invariant culture, so (1, 0.5, -2) becomes
			// "VEC3(1.0000000,0.5000000,-2.0000000)", which StringToVec3 reads back; digits beyond
			// the seventh decimal are rounded away.
			return string.Format(CultureInfo.InvariantCulture, "VEC3({0:0.0000000},{1:0.0000000},{2:0.0000000})", obj.x, obj.y, obj.z);
		}

		public static string QuaternionToString(this Quaternion obj)
		{
			// Components are written in x, y, z, w order, the same order StringToQuaternion reads
			// them back.
			return string.Format(CultureInfo.InvariantCulture, "QUAT({0:0.0000000},{1:0.0000000},{2:0.0000000},{3:0.0000000})", obj.x, obj.y, obj.z,obj.w);
		}
		/// <summary>
		/// Parses the QUAT text form from QuaternionToString, returning identity for null, empty or
		/// unprefixed input; parts are parsed with the same invariant-culture rules as
		/// StringToVec3.
		/// </summary>
		public static Quaternion StringToQuaternion(this string quaternionAsString)
		{
			if (quaternionAsString == null || quaternionAsString == string.Empty)
			{
				return Quaternion.identity;
			}

			if (!quaternionAsString.StartsWith ("QUAT(")) {
				return Quaternion.identity;
			}
			string value = quaternionAsString.SubstringAfterChar ('(');
			value = value.TrimEnd (')');

			if (value == null)
				return Quaternion.identity;

			string[] parts = value.Split(',');

			// Starting from identity means missing parts keep identity values: with only x and y
			// given the result is (x, y, 0, 1), and it is not renormalized.
			Quaternion result = Quaternion.identity;

			if (parts.Length > 0)
			{
				result.x = float.Parse(parts[0], CultureInfo.InvariantCulture);
			}

			if (parts.Length > 1)
			{
				result.y = float.Parse(parts[1], CultureInfo.InvariantCulture);
			}

			if (parts.Length > 2)
			{
				result.z = float.Parse(parts[2], CultureInfo.InvariantCulture);
			}
			if (parts.Length > 3)
			{
				result.w = float.Parse(parts[3], CultureInfo.InvariantCulture);
			}
			return result;
		}

		/// <summary>
		/// Every comparison uses the original obj, with min applied before max; e.g. x = 5 with min
		/// 0 and max 3 gives 3, and x = -1 gives 0.
		/// </summary>
		public static Vector3 ClampRange(this Vector3 obj, Vector3 min, Vector3 max)
		{
			Vector3 res = obj;
			if (obj.x < min.x) 
				res.x = min.x;
			if (obj.y < min.y) 
				res.y = min.y;
			if (obj.z < min.z) 
				res.z = min.z;
			
			if (obj.x > max.x) 
				res.x = max.x;
			if (obj.y > max.y) 
				res.y = max.y;
			if (obj.z > max.z) 
				res.z = max.z;
			
			return res;
		}

		/// <summary>
		/// Skips the square root, so compare the result against a squared threshold; (0,0,0) to
		/// (3,4,0) gives 25, not 5.
		/// </summary>
		public static float SquaredDistance(this Vector3 obj, Vector3 other)
		{
			var diff = obj.x - other.x;
			var sqrdist = diff * diff;
			diff = obj.y - other.y;
			sqrdist += diff * diff;
			diff = obj.z - other.z;
			return sqrdist + diff * diff;
		}
		/// <summary>
		/// Drops z, giving the squared planar distance on the X/Y plane.
		/// </summary>
		public static float SquaredDistanceXY(this Vector3 obj, Vector3 other)
		{
			var diff = obj.x - other.x;
			var sqrdist = diff * diff;
			diff = obj.y - other.y;
			return sqrdist + diff * diff;
		}
		/// <summary>
		/// Drops y, so points at different heights above the same ground spot give 0; the collider
		/// clamp relies on this to compare edge points.
		/// </summary>
		public static float SquaredDistanceXZ(this Vector3 obj, Vector3 other)
		{
			var diff = obj.x - other.x;
			var sqrdist = diff * diff;
			diff = obj.z - other.z;
			return sqrdist + diff * diff;
		}

		public static float SquaredDistance(this Vector2 obj, Vector2 other)
		{
			var diff = obj.x - other.x;
			var sqrdist = diff * diff;
			diff = obj.y - other.y;
			return sqrdist + diff * diff;
		}

		/// <summary>
		/// obj is a struct passed by value, so the caller's vector is unchanged and the scaled copy
		/// is returned.
		/// </summary>
		public static Vector3 Scale (this Vector3 obj, float scale)
		{
			obj.x *= scale;
			obj.y *= scale;
			obj.z *= scale;
			return obj;
		}

		/// <summary>
		/// Each axis uses Mathf.Approximately, a comparison scaled to the values' magnitude, rather
		/// than a fixed tolerance.
		/// </summary>
		public static bool Approximately(this Vector3 obj, Vector3 other)
		{
			return Mathf.Approximately(obj.x,other.x) && Mathf.Approximately(obj.y,other.y) && Mathf.Approximately(obj.z,other.z);
		}

		/// <summary>
		/// Inclusive per-axis test: every axis must differ by at most tolerance, so (0,0,0) and
		/// (0.1,0,0.1) match with tolerance 0.1.
		/// </summary>
		public static bool Approximately(this Vector3 obj, Vector3 other, float tolerance)
		{
			return Mathf.Abs(obj.x - other.x) <= tolerance &&
				Mathf.Abs(obj.y - other.y) <= tolerance &&
				Mathf.Abs(obj.z - other.z) <= tolerance;
		}

		/// <summary>
		/// Same inclusive test with y ignored.
		/// </summary>
		public static bool ApproximatelyXZ(this Vector3 obj, Vector3 other, float tolerance)
		{
			return Mathf.Abs(obj.x - other.x) <= tolerance &&
				Mathf.Abs(obj.z - other.z) <= tolerance;
		}

		public static bool Approximately(this Vector2 obj, Vector3 other)
		{
			return Mathf.Approximately(obj.x,other.x) && Mathf.Approximately(obj.y,other.y);
		}

		/// <summary>
		/// Epsilon is compared against the squared length, so with the default 0.00001 a vector of
		/// length 0.003 (squared 0.000009) still counts as zero.
		/// </summary>
		public static bool IsNotZero(this Vector3 obj, float epsilon = 0.00001f)
		{
			float lengthSq = obj.sqrMagnitude;
			return lengthSq < -epsilon || lengthSq > epsilon;
		}

		/// <summary>
		/// Each range is a full width centred on the input: halving it first means 4 gives an
		/// offset in [-2, 2]. An axis whose range is zero or negative is left unchanged and takes
		/// no random draw.
		/// </summary>
		public static Vector3 RandomRange(this Vector3 obj ,float xRandomRange, float yRandomRange, float zRandomRange)
		{
			xRandomRange *= 0.5f;
			yRandomRange *= 0.5f;
			zRandomRange *= 0.5f;
			
			var d = obj;
			if(xRandomRange > 0.0f)
				d.x += UnityEngine.Random.Range(-xRandomRange,xRandomRange);
			if(yRandomRange > 0.0f)
				d.y += UnityEngine.Random.Range(-yRandomRange,yRandomRange);
			if(zRandomRange > 0.0f)
				d.z += UnityEngine.Random.Range(-zRandomRange,zRandomRange);
			
			return d;
		}

		/// <summary>
		/// Random offset around the origin, the same as calling the extension form on Vector3.zero.
		/// </summary>
		static public Vector3 RandomRange(float xRandomRange,float yRandomRange,float zRandomRange)
		{
			Vector3 obj = new Vector3(0.0f,0.0f,0.0f);
			return RandomRange(obj,xRandomRange,yRandomRange,zRandomRange);
		}

        ///<summary>
        ///Get a random position inside a bounds area
        ///</summary>
        public static Vector3 RandomPos(this Bounds obj)
        {
            // Each axis is drawn independently between the bounds' min and max, giving a point in
            // the axis-aligned box.
            Vector3 result = new Vector3();
            result.x = UnityEngine.Random.Range(obj.min.x, obj.max.x);
            result.y = UnityEngine.Random.Range(obj.min.y, obj.max.y);
            result.z = UnityEngine.Random.Range(obj.min.z, obj.max.z);
            return result;
        }

		/// <summary>
		/// Edges count as inside, since every comparison is inclusive.
		/// </summary>
		public static bool Contains(this Bounds obj, Vector3 pos)
		{
			return obj.min.x <= pos.x && obj.min.y <= pos.y && obj.min.z <= pos.z && 
				obj.max.x >= pos.x && obj.max.y >= pos.y &&obj.max.z >= pos.z;
		}

		/// <summary>
		/// Same inclusive test with y ignored, so any height over the box's footprint counts.
		/// </summary>
		public static bool ContainsXZ(this Bounds obj, Vector3 pos)
		{
			return obj.min.x <= pos.x && obj.min.z <= pos.z && 
				obj.max.x >= pos.x &&obj.max.z >= pos.z;
		}

		/// <summary>
		/// Each axis is clamped into the bounds' range, so an outside point moves to the nearest
		/// point on the box surface and an inside point comes back unchanged.
		/// </summary>
		public static Vector3 BoundsClamp (this Bounds obj, Vector3 pos)
		{
			pos.x = Mathf.Clamp(pos.x,obj.min.x,obj.max.x);
			pos.y = Mathf.Clamp(pos.y,obj.min.y,obj.max.y);
			pos.z = Mathf.Clamp(pos.z,obj.min.z,obj.max.z);
			
			return pos;
		}

		/// <summary>
		/// Dispatches on the exact runtime type with ==, not a type test; any other collider type
		/// logs an error with the collider's GameObject as context and yields false. A null
		/// collider throws at GetType.
		/// </summary>
		public static bool ColliderContainsXZ(this Vector3 pos, Collider collider)
		{
			if (collider.GetType() == typeof(BoxCollider)) 
				return pos.ColliderContainsXZ((BoxCollider)collider);
			else if (collider.GetType() == typeof(SphereCollider))
				return pos.ColliderContainsXZ((SphereCollider)collider);
			else
				Debug.LogError("Cannot support input collider type '" + collider.GetType().ToString() + "' for ColliderContainsXZ",collider.gameObject);
			return false;
		}

		public static bool ColliderContainsXZ(this Vector3 pos, BoxCollider collider)
		{
			var coll = collider;
			// The test works on the XZ projection: the box's base rectangle at local y 0 is
			// transformed to world space and only x and z are kept.
			var p = new Vector2(pos.x,pos.z);

			float x = coll.center.x;
			float z = coll.center.z;
			float w = coll.size.x * 0.5f;
			float h = coll.size.z * 0.5f;

			// Corners
			var pos2 = collider.transform.TransformPoint(x - w, 0.0f, z - h);
			// A is the corner at (-w, -h); B and C are the edge vectors from A to the adjacent
			// corners along local z and local x.
			var A = new Vector2(pos2.x, pos2.z);
			pos2 = collider.transform.TransformPoint(x - w, 0.0f, z + h);
			var B = new Vector2(pos2.x, pos2.z) - A;
			pos2 = collider.transform.TransformPoint(x + w, 0.0f, z - h);
			var C = new Vector2(pos2.x, pos2.z) - A;

			var AP = p - A;
			
			// Inside when the projection on each edge falls between 0 and that edge's squared
			// length. Unrotated box at the origin, size x 2 and z 4: A = (-1,-2), B = (0,4), C =
			// (2,0); pos (0.5, y, 1) gives AP = (1.5,3), AP·B = 12 ≤ 16 and AP·C = 3 ≤ 4, so it is
			// inside.
			float dotAPAB = Vector2.Dot(AP, B);
			float dotABAB = Vector2.Dot(B, B);
			float dotAPAC = Vector2.Dot(AP, C);
			float dotACAC = Vector2.Dot(C, C);

			return (0.0f <= dotAPAB && dotAPAB <= dotABAB &&
				0.0f <= dotAPAC && dotAPAC <= dotACAC);
		}

		public static bool ColliderContainsXZ(this Vector3 pos, SphereCollider collider)
		{
			var p = new Vector2 (pos.x, pos.z);
			var coll = collider;
			// The centre is the local center offset added straight to the transform position,
			// without rotation or scale, and the radius is compared unscaled; points exactly on
			// the circle count as inside.
			return p.SquaredDistance(new Vector2(coll.center.x + collider.transform.position.x, coll.center.z + collider.transform.position.z)) <= coll.radius * coll.radius;
		}

		/// <summary>
		/// Same exact-type dispatch as ColliderContainsXZ; an unsupported type logs an error and
		/// pos comes back unchanged.
		/// </summary>
		public static Vector3 ClampToColliderXZ(this Vector3 pos, Collider collider)
		{
			if (collider.GetType() == typeof(BoxCollider))
				return pos.ClampToColliderXZ((BoxCollider)collider);
			else if (collider.GetType() == typeof(SphereCollider))
				return pos.ClampToColliderXZ((SphereCollider)collider);
			else
				Debug.LogError("Cannot support input collider type '" + collider.GetType().ToString() + "' for ClampToContainerXZ",collider.gameObject);

			return pos;
		}

		public static Vector3 ClampToColliderXZ(this Vector3 pos, BoxCollider collider)
		{
			var coll = collider;
			// inner point on the collider
			float x = coll.center.x;
			float y = coll.center.z;
			float w = coll.size.x * 0.5f;
			float h = coll.size.z * 0.5f;

			// get corners of square in world space
			var P = new Vector3[4];
			var Q = new Vector3[4];
			// Corners go around the rectangle in order (-w,-h), (-w,+h), (+w,+h), (+w,-h), so
			// consecutive entries form its four edges.
			P[0] = collider.transform.TransformPoint(x - w, 0.0f, y - h);
			// Giving every corner pos's height keeps the segment projection horizontal, so 3D
			// closest points match XZ closest points and the result keeps pos.y.
			P[0].y = pos.y;
			P[1]= collider.transform.TransformPoint(x - w, 0.0f, y + h);
			P[1].y = pos.y;
			P[2] = collider.transform.TransformPoint(x + w, 0.0f, y + h);
			P[2].y = pos.y;
			P[3] = collider.transform.TransformPoint(x + w, 0.0f, y - h);
			P[3].y = pos.y;

			for(int i = 0; i < 4; ++i)
			{
				// The last corner wraps to the first to close the fourth edge.
				int i2 = (i >= 3) ? 0 : i + 1;
				float t = 0.0f;
				Q[i] = ClosestPointOnLineSegment(P[i],P[i2],pos,out t);
			}

			// Keeps the edge point nearest to pos in XZ, the lower index winning a tie. The result
			// lies on the perimeter, so a pos inside the box is also moved out to its nearest
			// edge.
			int idx = 0;
			float sqr_mag = Q[0].SquaredDistanceXZ(pos);
			for(int i = 1; i < 4; ++i)
			{
				var temp_mag = Q[i].SquaredDistanceXZ(pos);
				if(temp_mag < sqr_mag)
				{
					idx = i;
					sqr_mag = temp_mag;
				}
			}
		
			return Q[idx];
		}

		public static Vector3 ClampToColliderXZ(this Vector3 pos, SphereCollider collider)
		{
			// The result lies on the sphere surface on the side facing pos, because vec
			// points from the centre toward pos. The result also keeps the centre's y value.
			var center = collider.transform.TransformPoint(collider.center);
			// If pos equals the centre, Normalize leaves a zero vector and the result is the
			// centre itself.
			var vec = pos - center;
			vec.Normalize();

			return center + vec.Scale(collider.radius);
		}

		/// <summary>
		/// Normalizes obj in place and returns its original length; (3, 0, 4) becomes (0.6, 0, 0.8)
		/// and 5 is returned. Below Mathf.Epsilon, obj is set to zero and 0 is returned instead of
		/// dividing.
		/// </summary>
		public static float NormalizeWithLength(ref Vector3 obj)
		{
			var vector = obj;
			Vector3 inputVector = obj;

			// The length is computed in double through Math.Sqrt and cast back to float.
			var length = (float)Math.Sqrt (vector.x * vector.x + vector.y * vector.y + vector.z * vector.z);

			if (length < Mathf.Epsilon)
			{
				obj = Vector3.zero;
				return 0.0f;
			}

			inputVector.x = vector.x / length;
			inputVector.y = vector.y / length;
			inputVector.z = vector.z / length;
			obj = inputVector;
			return length;
		}

		/// <summary>
		/// Projects P onto line AB and clamps to the segment; T is the clamped fraction from A (0)
		/// to B (1). A (0,0,0), B (10,0,0), P (4,3,0): AP·AB = 40, |AB|² = 100, so T = 0.4 and the
		/// result is (4,0,0); P (-2,1,0) gives a negative fraction, so A and T = 0.
		/// </summary>
		public static Vector3 ClosestPointOnLineSegment (Vector3 A, Vector3 B, Vector3 P,out float T)
		{
			var AP = P - A;       //Vector from A to P   
			var AB = B - A;       //Vector from A to B  

			float magnitudeAB = AB.sqrMagnitude;     //Magnitude of AB vector (it's length squared)     
			float APxAB = Vector3.Dot(AP,AB);  //The DOT product of a_to_p and a_to_b     
			float distance = APxAB / magnitudeAB;    //The normalized "distance" from a to your closest point  

			T = distance;
			if (distance < 0)     //Check if P projection is over vectorAB     
			{
				T = 0.0f;
				return A;
			}
			else if (distance > 1)
			{
				T = 1.0f;
				return B;
			}
			else
			{
				return A + AB * distance;
			}
		}

		/// <summary>
		/// Vector2 form of the same clamped projection, without reporting the fraction.
		/// </summary>
		public static Vector2 ClosestPointOnLineSegment (Vector2 A, Vector2 B, Vector2 P)
		{
			var AP = P - A;       //Vector from A to P   
			var AB = B - A;       //Vector from A to B  

			float magnitudeAB = AB.sqrMagnitude;     //Magnitude of AB vector (it's length squared)     
			float APxAB = Vector2.Dot(AP,AB);  //The DOT product of a_to_p and a_to_b     
			float distance = APxAB / magnitudeAB;    //The normalized "distance" from a to your closest point  

			if (distance < 0)     //Check if P projection is over vectorAB     
			{
				return A;

			}
			else if (distance > 1)
			{
				return B;
			}
			else
			{
				return A + AB * distance;
			}
		}

		public static Vector3 Midpoint(Vector3 A, Vector3 B)
		{
			return new Vector3 ((A.x + B.x) * 0.5f, (A.y + B.y) * 0.5f, (A.z + B.z) * 0.5f);
		}

		/// <summary>
		/// Each Euler component uses Mathf.DeltaAngle, the shortest signed turn from eulerA to
		/// eulerB; e.g. 350 to 10 gives 20, not -340.
		/// </summary>
		public static Vector3 DeltaAngle(this Vector3 eulerA, Vector3 eulerB)
		{
			return new Vector3(Mathf.DeltaAngle(eulerA.x,eulerB.x),Mathf.DeltaAngle(eulerA.y,eulerB.y),Mathf.DeltaAngle(eulerA.z,eulerB.z));
		}

		/// <summary>
		/// Each component is shifted by 360 at most once: -190 becomes 170, 200 becomes -160, and
		/// exactly ±180 stay as they are.
		/// </summary>
		public static void ClampAngle(ref Vector3 angle)
		{
			if (angle.x < -180.0f)
				angle.x += 360.0f;
			else if (angle.x > 180.0f)
				angle.x -= 360.0f;
			if (angle.y < -180.0f)
				angle.y += 360.0f;
			else if (angle.y > 180.0f)
				angle.y -= 360.0f;
			if (angle.z < -180.0f)
				angle.z += 360.0f;
			else if (angle.z > 180.0f)
				angle.z -= 360.0f;
		}

		/// <summary>
		/// Vector2 form with the same single shift per component.
		/// </summary>
		public static void ClampAngle(ref Vector2 angle)
		{
			if (angle.x < -180.0f)
				angle.x += 360.0f;
			else if (angle.x > 180.0f)
				angle.x -= 360.0f;
			if (angle.y < -180.0f)
				angle.y += 360.0f;
			else if (angle.y > 180.0f)
				angle.y -= 360.0f;
		}

		/// <summary>
		/// Adding 180 to the angle of fromVector2 - toVector2 gives the direction from fromVector2
		/// toward toVector2 in degrees within (0, 360]. From (0,0) to (0,1): diff (0,-1), Atan2
		/// gives -90, result 90; a target straight along +x gives 360, not 0.
		/// </summary>
		public static float GetAngle(Vector2 fromVector2, Vector2 toVector2)
		{
			var diff = fromVector2 - toVector2;
			var angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
			// Fix up the angle to match 0~360 rotation
			angle += 180.0f;
			return angle;
		}

		/// <summary>
		/// Sums the vectors, then multiplies by the reciprocal of the count; {(0,0,0), (2,4,6)}
		/// gives (1,2,3).
		/// </summary>
		public static Vector3 Average(this Vector3[] vectors)
		{
			int max = vectors.Length;
			Vector3 result = Vector3.zero;
			for (int i = 0; i < max; ++i)
			{
				result += vectors [i];
			}
			result *= 1.0f / max;
			return result;
		}
	}
}
