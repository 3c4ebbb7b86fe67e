using System.Reflection;
using Fenlenia;
using Xunit;

namespace Epings.Tests
{
    /// <summary>
    /// The Fenlenia physics world under the Epings: segment queries, the life of an object and the
    /// Verlet point's reflection.
    /// </summary>
    [Collection("Game")]
    public class PhysicsTests
    {
        [Fact]
        public void SegmentQueriesMeasureToTheSegment()
        {
#pragma warning disable 618
            CPointBase a = new CPointBase(0, 0);
            CPointBase b = new CPointBase(10, 0);
            Assert.Equal(3f, CFenleniaCollisionUtil.PointLineDistance(new CPointBase(5, 3), a, b), 3);
            Assert.Equal(5f, CFenleniaCollisionUtil.PointLineDistance(new CPointBase(13, 4), a, b), 3);

            // A point past either end of a horizontal line projects onto that end.
            Assert.True(CFenleniaCollisionUtil.PointLinePosition(new CPointBase(15, 2), a, b).Equals(b));
            Assert.True(CFenleniaCollisionUtil.PointLinePosition(new CPointBase(-3, 1), a, b).Equals(a));
#pragma warning restore 618
        }

        [Fact]
        public void LifeRunsOutAtZero()
        {
            CVerletSystemBase physics = new CVerletSystemBase(null);
            physics.Initialise();
            physics.CreateStickmanSteveObject(400, 300, 5, 10);
            for (int frame = 0; frame < 60; frame++)
            {
                physics.Update(1.0f / 30);
            }
            FieldInfo life = typeof(CVerletObject).GetField("m_life", BindingFlags.Instance | BindingFlags.NonPublic);
            Assert.Equal(0f, (float)life.GetValue(physics.GetObjectList()[0]));
        }

        [Fact]
        public void AReflectedPointAtRestKeepsMoving()
        {
            // A fresh point: its previous position is still zero.
            CVerletPoint point = new CVerletPoint();
            point.Position = new CPointBase(10, 10);
            point.Reflect(new CPointBase(0, -1));
            point.Update(1, 0);
            Assert.Equal(10f, point.LastPosition.x);
            Assert.Equal(11f, point.Position.x);
        }
    }
}
