// Stand-in for the Unity engine's 2D physics: the fixed step (bodies, pushes, contact messages).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Runs after the scripts' FixedUpdate in each fixed step: moves the bodies, pushes dynamic ones
    /// out of solid colliders, and sends the trigger and collision enter/exit messages.
    /// </summary>
    internal static class World
    {
        private const float Gravity = 9.81f;
        /// <summary>Gap left between a pushed body and what pushed it.</summary>
        private const float Skin = 0.001f;
        /// <summary>Solid colliders closer than this are in contact (so resting stays a contact).</summary>
        private const float ContactMargin = 0.02f;
        /// <summary>How far a body's bottom may be below a one-way top and still be held.</summary>
        private const float OneWayMargin = 0.02f;
        private const int Iterations = 8;

        private static bool hooked;
        private static List<Contact> contacts = new List<Contact>();

        // The step's solid shapes, each pushed body's total push, and the bodies resting on
        // something that cannot be pushed down (directly or through other resting bodies).
        private static List<Shape> solids;
        private static Dictionary<Rigidbody2D, Vector2> moved;
        private static HashSet<Rigidbody2D> grounded;

        /// <summary>A collider as the step sees it.</summary>
        private class Shape
        {
            public Collider2D Collider;
            public Rigidbody2D Body;
            public Box Before;
            public Box Now;
            public bool OneWay;
        }

        /// <summary>A touching pair, kept from one step to the next.</summary>
        private class Contact
        {
            public Collider2D A;
            public Collider2D B;
            public Rigidbody2D BodyA;
            public Rigidbody2D BodyB;
            public bool Trigger;

            public bool Same(Contact other)
            {
                return Trigger == other.Trigger
                    && ((ReferenceEquals(A, other.A) && ReferenceEquals(B, other.B))
                        || (ReferenceEquals(A, other.B) && ReferenceEquals(B, other.A)));
            }
        }

        /// <summary>Joins the engine's fixed step and reset; done once, by the first body or collider.</summary>
        internal static void Hook()
        {
            if (hooked)
            {
                return;
            }
            hooked = true;
            EngineHost.PhysicsStep += Step;
            EngineHost.OnReset += () => contacts = new List<Contact>();
        }

        /// <summary>True when the collider takes part in physics now.</summary>
        internal static bool IsLive(Collider2D collider)
        {
            if (collider == null || !collider.enabled || !collider.gameObject.activeInHierarchy)
            {
                return false;
            }
            Rigidbody2D body = collider.attachedRigidbody;
            return body == null || body.simulated;
        }

        /// <summary>The colliders that take part in physics now, in the engine's object order.</summary>
        internal static List<Collider2D> Live()
        {
            List<Collider2D> live = new List<Collider2D>();
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (IsLive(collider))
                {
                    live.Add(collider);
                }
            }
            return live;
        }

        private static bool IsDynamic(Rigidbody2D body)
        {
            return body != null && body.bodyType == RigidbodyType2D.Dynamic;
        }

        private static bool IsMoving(Rigidbody2D body)
        {
            return body != null && body.bodyType != RigidbodyType2D.Static;
        }

        private static float Along(Vector2 v, int axis)
        {
            return axis == 0 ? v.x : v.y;
        }

        private static Vector2 With(Vector2 v, int axis, float value)
        {
            return axis == 0 ? new Vector2(value, v.y) : new Vector2(v.x, value);
        }

        private static Vector2 VelocityOf(Rigidbody2D body)
        {
            return body != null ? body.velocity : new Vector2(0f, 0f);
        }

        /// <summary>One fixed step of dt seconds.</summary>
        private static void Step(float dt)
        {
            List<Shape> shapes = new List<Shape>();
            foreach (Collider2D collider in Live())
            {
                PlatformEffector2D effector = collider.GetComponent<PlatformEffector2D>();
                Box box = collider.WorldBox();
                shapes.Add(new Shape
                {
                    Collider = collider,
                    Body = collider.attachedRigidbody,
                    Before = box,
                    OneWay = effector != null && effector.enabled
                });
            }

            Dictionary<Rigidbody2D, Vector2> impact = new Dictionary<Rigidbody2D, Vector2>();
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (body.simulated && body.gameObject.activeInHierarchy && body.bodyType != RigidbodyType2D.Static)
                {
                    Integrate(body, dt);
                    impact[body] = body.velocity;
                }
            }
            foreach (Shape shape in shapes)
            {
                shape.Now = shape.Collider.WorldBox();
            }

            Resolve(shapes);
            Report(shapes, impact);
        }

        /// <summary>Gravity and forces for a dynamic body, then the move by its velocity.</summary>
        private static void Integrate(Rigidbody2D body, float dt)
        {
            Vector2 v = body.velocity;
            if (body.bodyType == RigidbodyType2D.Dynamic)
            {
                v = new Vector2(v.x + body.pendingForce.x * dt, v.y + (body.pendingForce.y - Gravity * body.gravityScale) * dt);
            }
            body.pendingForce = new Vector2(0f, 0f);
            for (int axis = 0; axis < 2; axis++)
            {
                if (body.Frozen(axis))
                {
                    v = With(v, axis, 0f);
                }
            }
            body.velocity = v;
            if (v.x != 0f || v.y != 0f)
            {
                Vector3 p = body.transform.position;
                body.transform.position = new Vector3(p.x + v.x * dt, p.y + v.y * dt, p.z);
            }
        }

        /// <summary>Pushes dynamic bodies out of the solid colliders they overlap, a few rounds.</summary>
        private static void Resolve(List<Shape> shapes)
        {
            solids = shapes.FindAll(s => !s.Collider.isTrigger);
            moved = new Dictionary<Rigidbody2D, Vector2>();
            grounded = new HashSet<Rigidbody2D>();
            for (int round = 0; round < Iterations; round++)
            {
                // Pairs against what cannot be pushed go first, so a stack settles on its support.
                bool any = false;
                for (int pass = 0; pass < 2; pass++)
                {
                    for (int i = 0; i < solids.Count; i++)
                    {
                        for (int j = 0; j < solids.Count && IsDynamic(solids[i].Body); j++)
                        {
                            Shape other = solids[j];
                            bool both = IsDynamic(other.Body);
                            if (both != (pass == 1) || other.Body == solids[i].Body || (both && j <= i))
                            {
                                continue;
                            }
                            any |= Separate(solids[i], other);
                        }
                    }
                }
                if (!any)
                {
                    break;
                }
            }
            foreach (KeyValuePair<Rigidbody2D, Vector2> pair in moved)
            {
                Vector3 p = pair.Key.transform.position;
                pair.Key.transform.position = new Vector3(p.x + pair.Value.x, p.y + pair.Value.y, p.z);
            }
        }

        /// <summary>
        /// Separates an overlapping pair (a is on a dynamic body) along one axis: the axis on which
        /// they were apart before the step, else the smaller overlap. A one-way collider only holds
        /// a body whose bottom was above its top, and only upwards. A grounded body is not pushed
        /// down, so what lands on it is held as if by the ground.
        /// </summary>
        private static bool Separate(Shape a, Shape b)
        {
            if (!a.Now.Overlaps(b.Now, 0f))
            {
                return false;
            }
            int axis;
            float sign;
            if (b.OneWay || a.OneWay)
            {
                Shape upper = b.OneWay ? a : b;
                Shape platform = b.OneWay ? b : a;
                if (upper.Before.MinY < platform.Before.MaxY - OneWayMargin)
                {
                    return false;
                }
                axis = 1;
                sign = upper == a ? 1f : -1f;
            }
            else
            {
                bool apartX = a.Before.MaxX <= b.Before.MinX || b.Before.MaxX <= a.Before.MinX;
                bool apartY = a.Before.MaxY <= b.Before.MinY || b.Before.MaxY <= a.Before.MinY;
                float overlapX = Mathf.Min(a.Now.MaxX, b.Now.MaxX) - Mathf.Max(a.Now.MinX, b.Now.MinX);
                float overlapY = Mathf.Min(a.Now.MaxY, b.Now.MaxY) - Mathf.Max(a.Now.MinY, b.Now.MinY);
                axis = apartY && !apartX ? 1 : apartX && !apartY ? 0 : (overlapY < overlapX ? 1 : 0);
                float centreA = a.Before.Min(axis) + a.Before.Max(axis);
                float centreB = b.Before.Min(axis) + b.Before.Max(axis);
                sign = centreA >= centreB ? 1f : -1f;
            }
            float depth = (sign > 0f ? b.Now.Max(axis) - a.Now.Min(axis) : a.Now.Max(axis) - b.Now.Min(axis)) + Skin;
            bool moveA = !a.Body.Frozen(axis) && !(axis == 1 && sign < 0f && grounded.Contains(a.Body));
            bool moveB = IsDynamic(b.Body) && !b.Body.Frozen(axis) && !(axis == 1 && sign > 0f && grounded.Contains(b.Body));
            if (!moveA && !moveB)
            {
                return false;
            }
            float shareA = moveA && moveB ? 0.5f : moveA ? 1f : 0f;
            Push(a.Body, axis, sign * depth * shareA);
            Push(b.Body, axis, -sign * depth * (1f - shareA));
            if (axis == 1 && moveA != moveB && (sign > 0f ? moveA : moveB))
            {
                grounded.Add(sign > 0f ? a.Body : b.Body);
            }

            float va = Along(VelocityOf(a.Body), axis);
            float vb = Along(VelocityOf(b.Body), axis);
            if ((va - vb) * sign < 0f)
            {
                float common = moveA && moveB ? (va + vb) / 2f : moveA ? vb : va;
                a.Body.velocity = With(a.Body.velocity, axis, common);
                if (moveB)
                {
                    b.Body.velocity = With(b.Body.velocity, axis, common);
                }
            }
            return true;
        }

        /// <summary>Moves a body's shapes by amount along the axis and notes the move for its transform.</summary>
        private static void Push(Rigidbody2D body, int axis, float amount)
        {
            if (body == null || amount == 0f)
            {
                return;
            }
            float dx = axis == 0 ? amount : 0f;
            float dy = axis == 1 ? amount : 0f;
            foreach (Shape shape in solids)
            {
                if (shape.Body == body)
                {
                    shape.Now = shape.Now.Shifted(dx, dy);
                }
            }
            Vector2 sum;
            moved.TryGetValue(body, out sum);
            moved[body] = new Vector2(sum.x + dx, sum.y + dy);
        }

        /// <summary>Finds the touching pairs and sends exit messages for the ended ones, then enter for the new ones.</summary>
        private static void Report(List<Shape> shapes, Dictionary<Rigidbody2D, Vector2> impact)
        {
            foreach (Shape shape in shapes)
            {
                shape.Now = shape.Collider.WorldBox();
            }
            List<Contact> touching = new List<Contact>();
            for (int i = 0; i < shapes.Count; i++)
            {
                Shape a = shapes[i];
                if (!IsMoving(a.Body))
                {
                    continue;
                }
                for (int j = 0; j < shapes.Count; j++)
                {
                    Shape b = shapes[j];
                    if (i == j || a.Body == b.Body || (IsMoving(b.Body) && j < i))
                    {
                        continue;
                    }
                    bool trigger = a.Collider.isTrigger || b.Collider.isTrigger;
                    if (trigger ? a.Now.Overlaps(b.Now, 0f) : Touch(a, b))
                    {
                        touching.Add(new Contact { A = a.Collider, B = b.Collider, BodyA = a.Body, BodyB = b.Body, Trigger = trigger });
                    }
                }
            }

            List<Contact> ended = Missing(contacts, touching);
            List<Contact> started = Missing(touching, contacts);
            contacts = touching;
            foreach (Contact contact in ended)
            {
                Send(contact, false, VelocityOf(contact.BodyA), VelocityOf(contact.BodyB));
            }
            foreach (Contact contact in started)
            {
                Vector2 va;
                Vector2 vb;
                if (contact.BodyA == null || !impact.TryGetValue(contact.BodyA, out va))
                {
                    va = VelocityOf(contact.BodyA);
                }
                if (contact.BodyB == null || !impact.TryGetValue(contact.BodyB, out vb))
                {
                    vb = VelocityOf(contact.BodyB);
                }
                Send(contact, true, va, vb);
            }
        }

        /// <summary>True when a solid pair touches: one side dynamic, within the contact margin, and held by a one-way collider.</summary>
        private static bool Touch(Shape a, Shape b)
        {
            if (!IsDynamic(a.Body) && !IsDynamic(b.Body))
            {
                return false;
            }
            if (!a.Now.Overlaps(b.Now, ContactMargin))
            {
                return false;
            }
            if (b.OneWay && a.Now.MinY < b.Now.MaxY - OneWayMargin)
            {
                return false;
            }
            return !a.OneWay || b.Now.MinY >= a.Now.MaxY - OneWayMargin;
        }

        /// <summary>The contacts of list that are not in other.</summary>
        private static List<Contact> Missing(List<Contact> list, List<Contact> other)
        {
            return list.FindAll(contact => !other.Exists(c => c.Same(contact)));
        }

        /// <summary>Sends the enter or exit message of a contact to both sides.</summary>
        private static void Send(Contact contact, bool enter, Vector2 va, Vector2 vb)
        {
            if (contact.Trigger)
            {
                string message = enter ? "OnTriggerEnter2D" : "OnTriggerExit2D";
                SendTo(contact.A, contact.BodyA, message, contact.B);
                SendTo(contact.B, contact.BodyB, message, contact.A);
            }
            else
            {
                string message = enter ? "OnCollisionEnter2D" : "OnCollisionExit2D";
                Vector2 relative = new Vector2(va.x - vb.x, va.y - vb.y);
                SendTo(contact.A, contact.BodyA, message, new Collision2D(contact.B, contact.BodyB, relative));
                SendTo(contact.B, contact.BodyB, message, new Collision2D(contact.A, contact.BodyA, new Vector2(-relative.x, -relative.y)));
            }
        }

        /// <summary>Sends to the collider's object and, when it is another one, its body's object.</summary>
        private static void SendTo(Collider2D collider, Rigidbody2D body, string message, object argument)
        {
            GameObject own = collider != null ? collider.gameObject : null;
            if (own != null)
            {
                own.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            }
            if (body != null && body.gameObject != own)
            {
                body.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
