using System;


namespace Fenlenia
{
    public class CFenleniaCollisionUtil
    {

        /// <summary>
        /// Compares squared distances, which skips the square root; compare the result against a
        /// squared radius or range.
        /// </summary>
        public static float PointPointDistanceSq(CPointBase a, CPointBase b) {
            CPointBase diff = b - a;
            return diff.LengthSq();
        }

        [Obsolete("Use PointPointDistanceSq instead, this is really slow")]
        public static float PointPointDistance(CPointBase a, CPointBase b)
        {
            CPointBase diff = b - a;
            return diff.Length();
        }

        [Obsolete("Use PointPointDistanceSq instead, this is really slow")]
        public static float PointLineDistance(CPointBase p, CPointBase lineA, CPointBase lineB)
        {
            // Distance of point p from line created from lineA and LineB
            CPointBase vectorVector = lineB - lineA;
            float vectorLength = vectorVector.Length();
            vectorVector.Normalise();

            // Vector from the point to the start of the line.
            CPointBase vectorPoint = p - lineA;

            // Projection of point along the line, clamped to the segment.
            float dotProduct = CPointBase.DotProduct(vectorVector, vectorPoint);

            if (dotProduct < 0)
                dotProduct = 0.0f;

            if (dotProduct > vectorLength)
                dotProduct = vectorLength;

            // The distance from p to the nearest point of the segment.
            return (p - (lineA + vectorVector * dotProduct)).Length();
        }

        [Obsolete("Use PointCircleCollideFast instead, this is really slow")]
        public static POINT_CLASSIFICATION PointCircleCollide(CPointBase a, CPointBase b, float radius)
        {
            CPointBase diff = b - a;
            float result = diff.Length();
            
            if (result < radius)
                return POINT_CLASSIFICATION.INSIDE;
            if (result == radius)
                return POINT_CLASSIFICATION.INTERSECTING;

            return POINT_CLASSIFICATION.OUTSIDE;
        }

        public static POINT_CLASSIFICATION PointCircleCollideFast(CPointBase a, CPointBase b, float radius)
        {
            CPointBase diff = b - a;
            float result = diff.LengthSq();
            // Squares the radius so it can be compared with the squared length. For example, a
            // radius of 3 becomes 9, so a point at (2,2), with a squared length of 8, is INSIDE.
            radius *= radius;

            if (result < radius)
                return POINT_CLASSIFICATION.INSIDE;
            // The exact float equality means INTERSECTING is rare in practice. Most boundary
            // points fall either side as INSIDE or OUTSIDE.
            if (result == radius)
                return POINT_CLASSIFICATION.INTERSECTING;

            return POINT_CLASSIFICATION.OUTSIDE;
        }

        [Obsolete("Use CircleCircleCollideFast instead, this is really slow")]
        public static POINT_CLASSIFICATION CircleCircleCollide(CPointBase a, float aRadius, CPointBase b, float bRadius)
        {
            CPointBase diff = b - a;
            float result = diff.Length();

            float radSum = aRadius + bRadius;

            if (result < radSum)
                return POINT_CLASSIFICATION.INSIDE;
            if (result == radSum)
                return POINT_CLASSIFICATION.INTERSECTING;

            return POINT_CLASSIFICATION.OUTSIDE;
        }

        public static POINT_CLASSIFICATION CircleCircleCollideFast(CPointBase a, float aRadius, CPointBase b, float bRadius)
        {
            CPointBase diff = b - a;
            float result = diff.LengthSq();

            // Squares the sum of the radii, not each radius. For radii 2 and 3 the threshold is
            // 25, so centres 4 apart (squared length 16) are INSIDE.
            float radSum = (aRadius + bRadius) * (aRadius + bRadius);

            if (result < radSum)
                return POINT_CLASSIFICATION.INSIDE;
            if (result == radSum)
                return POINT_CLASSIFICATION.INTERSECTING;

            return POINT_CLASSIFICATION.OUTSIDE;
        }

        /// <summary>
        /// Here box is the centre and size is the full width and height. Strict comparisons keep
        /// points on an edge out of INSIDE.
        /// </summary>
        public static POINT_CLASSIFICATION PointBoxCollide(CPointBase p, CPointBase box, CPointBase size)
        {
            // Used to translate our box into the minimum and maximum points
            CPointBase halfSize = size * 0.5f;

            CPointBase boxMin = box - halfSize;
            CPointBase boxMax = box + halfSize;

            if (p.x > boxMin.x && p.x < boxMax.x && p.y > boxMin.y && p.y < boxMax.y)
                return POINT_CLASSIFICATION.INSIDE;

            // Not inside but within the closed box: the point lies on an edge or a corner.
            if (p.x >= boxMin.x && p.x <= boxMax.x && p.y >= boxMin.y && p.y <= boxMax.y)
                return POINT_CLASSIFICATION.INTERSECTING;
            
            return POINT_CLASSIFICATION.OUTSIDE;
        }

        /// <summary>
        /// Here box is the min corner and the box extends by size from it. A box at (0,0) of size
        /// (4,2) covers up to (4,2).
        /// </summary>
        public static POINT_CLASSIFICATION PointBoxCornerCollide(CPointBase p, CPointBase box, CPointBase size)
        {
            // The min and max give us the box coordinates in 2d space.
            CPointBase boxMin = box;
            CPointBase boxMax = box + size;

            if (p.x > boxMin.x && p.x < boxMax.x && p.y > boxMin.y && p.y < boxMax.y)
                return POINT_CLASSIFICATION.INSIDE;

            if (p.x >= boxMin.x && p.x <= boxMax.x && p.y >= boxMin.y && p.y <= boxMax.y)
                return POINT_CLASSIFICATION.INTERSECTING;

            return POINT_CLASSIFICATION.OUTSIDE;
        }

        /// <summary>
        /// Writes into shared static scratch points to avoid allocating, so concurrent calls from
        /// more than one thread would overwrite each other's values.
        /// </summary>
        public static bool BoxBoxCollide(ref CPointBase boxA, ref CPointBase sizeA, ref CPointBase boxB, ref CPointBase sizeB)
        {
            _tmpSizeA.x = sizeA.x * 0.5f;
            _tmpSizeA.y = sizeA.y * 0.5f;

            _tmpSizeB.x = sizeB.x * 0.5f;
            _tmpSizeB.y = sizeB.y * 0.5f;

            _tmpMinA.x = boxA.x - _tmpSizeA.x;
            _tmpMinA.y = boxA.y - _tmpSizeA.y;
            _tmpMaxA.x = boxA.x + _tmpSizeA.x;
            _tmpMaxA.y = boxA.y + _tmpSizeA.y;

            _tmpMinB.x = boxB.x - _tmpSizeB.x;
            _tmpMinB.y = boxB.y - _tmpSizeB.y;
            _tmpMaxB.x = boxB.x + _tmpSizeB.x;
            _tmpMaxB.y = boxB.y + _tmpSizeB.y;

            // Inclusive comparisons, so boxes that only touch along an edge count as overlapping.
            if(_tmpMinB.x <= _tmpMaxA.x && _tmpMaxB.x >= _tmpMinA.x &&
               _tmpMinB.y <= _tmpMaxA.y && _tmpMaxB.y >= _tmpMinA.y)
                   return true;

            return false;
        }

        /// <summary>
        /// Returns a unit normal pointing away from the nearest face or faces. If no axis is set,
        /// the normal stays (0,0) before normalising.
        /// </summary>
        public static CPointBase PointBoxGetNormal(CPointBase p, CPointBase box, CPointBase size)
        {
            CPointBase boxMin = box - size * 0.5f;
            CPointBase boxMax = box + size * 0.5f;

            float distL = Math.Abs(p.x - boxMin.x);
            float distR = Math.Abs(boxMax.x - p.x);
            float distT = Math.Abs(p.y - boxMin.y);
            float distB = Math.Abs(boxMax.y - p.y);
            
            CPointBase normal = new CPointBase(0, 0);

            POINT_CLASSIFICATION result = PointBoxCollide(p, box, size);
            
            // NOTE: We need to check the sides of the boxes first to be able to determine the 
            // normal correctly. Its a bit flaky, but should work.
            if (result == POINT_CLASSIFICATION.INSIDE || result == POINT_CLASSIFICATION.INTERSECTING)
            {
                // Default satisfactory response: p is on the left or right side of the bounding box, we'll return a normal
                // that just flips the velocity up or down, doesn't need to be 1:1 correct.
                if (((p.x < (box.x - size.x))) || (distL < size.x && distL <= distR && distL <= distT && distL <= distB))
                    normal.x = -1;
                else if ((p.x > (box.x + size.x)) || (distR < size.x && distR <= distL && distR <= distT && distR <= distB))
                    normal.x = 1;
                
                // Default satisfactory response: p is top or below the bounding box, we'll return a normal that just flips the
                // velocity left or right.
                if (((p.y < (box.y - size.y))) || (distT < size.x && distT <= distB && distT <= distL && distT <= distR))
                    normal.y = -1;
                else if ((p.y > (box.y + size.y)) || (distB < size.x && distB <= distT && distB <= distL && distB <= distR))
                    normal.y = 1;
            }
            else if (result == POINT_CLASSIFICATION.OUTSIDE)
            {
                // Each axis is set on its own, so a point off a corner gets a diagonal normal such
                // as (-1,-1) before normalising.
                CPointBase dimension = size * 0.5f;

                if (p.x < box.x - dimension.x)
                    normal.x = -1;
                else if (p.x > box.x + dimension.x)
                    normal.x = 1;

                if (p.y < box.y - dimension.y)
                    normal.y = -1;
                else if (p.y > box.y + dimension.y)
                    normal.y = 1;
            }

            normal.Normalise();

            return normal;
        }

        /// <summary>
        /// classify is not read. The point's classification is recomputed by PointBoxCollide.
        /// </summary>
        public static CPointBase PointBoxGetPosition(CPointBase p, CPointBase box, CPointBase size, POINT_CLASSIFICATION classify)
        {
            CPointBase boxMin = box - size * 0.5f;
            CPointBase boxMax = box + size * 0.5f;

            float distL = Math.Abs(p.x - boxMin.x);
            float distR = Math.Abs(boxMax.x - p.x);
            float distT = Math.Abs(p.y - boxMin.y);
            float distB = Math.Abs(boxMax.y - p.y);

            // Starts as a copy of p, so any axis the tests below leave untouched keeps p's
            // coordinate.
            CPointBase position = new CPointBase(p.x, p.y);

            POINT_CLASSIFICATION result = PointBoxCollide(p, box, size);

            // NOTE: We need to check the sides of the boxes first to be able to determine the 
            // position correctly. Its a bit flaky, but should work.
            if (result == POINT_CLASSIFICATION.INSIDE)
            {
                // p is closest to the left or right side of the bounding box, snap it to that side.
                if ((p.x < (box.x - size.x)) || (distL < size.x && distL < distR && distL < distT && distL < distB))
                    position.x = boxMin.x;
                else if ((p.x > (box.x + size.x)) || (distR < size.x && distR < distL && distR < distT && distR < distB))
                    position.x = boxMax.x;

                // p is closest to the top or bottom side of the bounding box, snap it to that side.
                if ((p.y < (box.y - size.y)) || (distT < size.x && distT < distB && distT < distL && distT < distR))
                    position.y = boxMin.y;
                else if ((p.y > (box.y + size.y)) || (distB < size.x && distB < distT && distB < distL && distB < distR))
                    position.y = boxMax.y;
            }
            else if (result == POINT_CLASSIFICATION.INTERSECTING)
            {
                // Corner points are already on the boundary and are returned unchanged.
                return p;
            }
            else if (result == POINT_CLASSIFICATION.OUTSIDE)
            {
                // For a point outside, each axis is clamped onto the box edge on the side where it
                // lies.
                CPointBase dimension = size * 0.5f;

                if (p.x < box.x - dimension.x)
                    position.x = boxMin.x;
                else if (p.x > box.x + dimension.x)
                    position.x = boxMax.x;

                if (p.y < box.y - dimension.y)
                    position.y = boxMin.y;
                else if (p.y > box.y + dimension.y)
                    position.y = boxMax.y;
            }

            return position;
        }

        [Obsolete("Use PointLinePositionSq instead, this is really slow")]
        public static CPointBase PointLinePosition(CPointBase p, CPointBase lineA, CPointBase lineB)
        {
            CPointBase vectorVector = lineB - lineA;
            CPointBase vectorPoint = p - lineA;
            
            // The lengths are captured before normalising, because Normalise changes the vectors
            // in place.
            float vectorPointLength = vectorPoint.Length();
            float vectorLength = vectorVector.Length();
            vectorVector.Normalise();
            vectorPoint.Normalise();

            float a = CPointBase.DotProduct(vectorVector, vectorPoint);

            // Projects p onto the infinite line: the cosine times |p - lineA| gives the distance
            // along the line from lineA.
            CPointBase projPosition = lineA + (vectorVector * (a * vectorPointLength));

            // Clamps to the endpoint that the projection passes.
            if (a * vectorPointLength < 0)
                return lineA;

            if (a * vectorPointLength > vectorLength)
                return lineB;

            return projPosition;
        }
        /// <summary>
        /// Scratch storage used only by BoxBoxCollide.
        /// </summary>
        private static CPointBase _tmpSizeA = new CPointBase();
        private static CPointBase _tmpSizeB = new CPointBase();
        private static CPointBase _tmpMinA = new CPointBase();
        private static CPointBase _tmpMinB = new CPointBase();
        private static CPointBase _tmpMaxA = new CPointBase();
        private static CPointBase _tmpMaxB = new CPointBase();
    }

}
