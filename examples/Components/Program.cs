// Component library example: a few of the library's components in a scene on the engine stand-in,
// four simulated seconds, and what they did.
using System;
using System.Linq;
using MS.Movement;
using UnityEngine;

namespace Examples
{
    public static class ComponentsExample
    {
        public static void Main()
        {
            // A walker heading right through a gate (a trigger volume), its velocity tracked.
            var walker = new GameObject("Walker");
            walker.transform.position = new Vector3(-4, 0, 0);
            walker.AddComponent<BoxCollider>();
            var walk = walker.AddComponent<SimpleMoveDirection>();
            (walk.direction, walk.moveSpeed) = (SimpleMoveDirection.Direction.Right, 2);
            var tracker = walker.AddComponent<VelocityTracker>();

            var gate = new GameObject("Gate");
            var area = gate.AddComponent<BoxCollider>();
            (area.size, area.isTrigger) = (new Vector3(2, 2, 2), true);
            var volume = gate.AddComponent<TriggerEvent>();
            volume.OnVolumeEnter += other => Console.WriteLine($"  {other.name} entered the gate at {Time.time:F2} s");
            volume.OnVolumeExit += other => Console.WriteLine($"  {other.name} left the gate at {Time.time:F2} s");

            // A dog following the walker at its own pace, and a spinning sign.
            var dog = new GameObject("Dog").AddComponent<Follower>();
            dog.transform.position = new Vector3(-6, 0, 0);
            (dog.target, dog.hardFollow, dog.followSpeed) = (walker.transform, false, 1.5f);
            var sign = new GameObject("Sign").AddComponent<Rotator>();
            sign.rotationSpeed = 45;

            // Sparks from a pool, dropped where the walker is every half second; each lives one second.
            var spark = new GameObject("Spark");
            Resources.Register("Spark", spark);
            spark.AddComponent<Lifetime>().lifetime = 1;
            var sparks = ObjectPoolManager.Instance.GetPool(spark);

            for (int half = 1; half <= 8; half++)
            {
                sparks.Spawn(walker.transform.position);
                Engine.RunFrames(30);
                if (half % 2 == 0)
                    Console.WriteLine($"{Time.time:F1} s: walker at {walker.transform.position} moving {tracker.GetSpeed():F1} units/s, dog at {dog.transform.position}, "
                        + $"sign turned {sign.transform.eulerAngles.y:F0} deg, sparks alive {sparks.objectPool.Count(s => s.activeSelf)} of {sparks.objectPool.Count}");
            }
        }
    }
}
