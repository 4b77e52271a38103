/*
 * Base behaviour for level pieces. It turns Unity collision and trigger callbacks into typed
 * hooks, chosen by the other object's tag, and each hook is empty here, so subclasses override
 * only what they react to. It also keeps a per-instance mesh for vertex recoloring and destroys
 * itself once it falls far enough behind the main camera. OnStart must run before SetVertexColor,
 * because it fills the mesh, vertices and colors fields that the recoloring reads.
 */
using Telretor.Application.Generators;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Element : Entity
    {
        /// <summary>
        /// Set by OnStart only when a MeshFilter is present. MeshFilter.mesh gives this object its
        /// own mesh instance, so recoloring it does not change other objects that share the asset.
        /// </summary>
        protected Mesh mesh;
        /// <summary>
        /// Color buffer with one entry per vertex, written to mesh.colors by SetVertexColor. It
        /// starts as all zeros.
        /// </summary>
        protected Color[] colors;
        /// <summary>
        /// Cached at start. Only its length is used here, to size colors and to bound the recolor
        /// loop.
        /// </summary>
        protected Vector3[] vertices;

        protected override void OnCreate()
        {
            base.OnCreate();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnBecameInvisible()
        {

        }

        protected override void OnBecameVisible()
        {

        }

        public virtual void OnActive()
        {

        }

        protected virtual void OnCollisionEnter(Collision collision)
        {
            // Routing is by tag string, and a tag not listed here is ignored. A CHARACTER hit goes
            // to the same ball hook as a BALL hit. The Ball component is read from the other
            // object and is null if it has none.
            switch (collision.gameObject.tag)
            {
                case "BALL":
                    OnCollisionEnterWithBall(collision, collision.gameObject.GetComponent<Ball>());
                    break;
                case "CHARACTER":
                    OnCollisionEnterWithBall(collision, collision.gameObject.GetComponent<Ball>());
                    break;
                case "SHAPE":
                    OnCollisionEnterWithShape(collision, collision.gameObject.GetComponent<Shape>());
                    break;
                case "TRAMPOLINE":
                    OnCollisionEnterWithTrampoline(collision, collision.gameObject.GetComponent<Trampoline>());
                    break;
                case "PLANE":
                    OnCollisionEnterWithPlane(collision);
                    break;
            }
        }

        protected virtual void OnCollisionExit(Collision collision)
        {
            switch (collision.gameObject.tag)
            {
                case "BALL":
                    OnCollisionExitWithBall(collision, collision.gameObject.GetComponent<Ball>());
                    break;
                case "CHARACTER":
                    OnCollisionExitWithBall(collision, collision.gameObject.GetComponent<Ball>());
                    break;
                case "SHAPE":
                    OnCollisionExitWithShape(collision, collision.gameObject.GetComponent<Shape>());
                    break;
                case "TRAMPOLINE":
                    OnCollisionExitWithTrampoline(collision, collision.gameObject.GetComponent<Trampoline>());
                    break;
                case "PLANE":
                    OnCollisionExitWithPlane(collision);
                    break;
            }
        }

        protected virtual void OnTriggerEnter(Collider collider)
        {
            // Unlike collisions, a CHARACTER trigger has its own hook, though it still passes a
            // Ball component. EVENT, COIN and BOOST are handled only on the trigger paths.
            switch (collider.gameObject.tag)
            {
                case "EVENT":
                    OnTriggerEnterWithEvent(collider, collider.gameObject.GetComponent<Event>());
                    break;
                case "SHAPE":
                    OnTriggerEnterWithShape(collider, collider.gameObject.GetComponent<Shape>());
                    break;
                case "BALL":
                    OnTriggerEnterWithBall(collider, collider.gameObject.GetComponent<Ball>());
                    break;
                case "CHARACTER":
                    OnTriggerEnterWithCharacter(collider, collider.gameObject.GetComponent<Ball>());
                    break;
                case "COIN":
                    OnTriggerEnterWithCoin(collider, collider.gameObject.GetComponent<Coin>());
                    break;
                case "BOOST":
                    OnTriggerEnterWithBoost(collider, collider.gameObject.GetComponent<Boost>());
                    break;
            }
        }

        protected virtual void OnTriggerExit(Collider collider)
        {
            switch (collider.gameObject.tag)
            {
                case "EVENT":
                    OnTriggerExitWithEvent(collider, collider.gameObject.GetComponent<Event>());
                    break;
                case "SHAPE":
                    OnTriggerExitWithShape(collider, collider.gameObject.GetComponent<Shape>());
                    break;
                case "BALL":
                    OnTriggerExitWithBall(collider, collider.gameObject.GetComponent<Ball>());
                    break;
                case "CHARACTER":
                    OnTriggerExitWithCharacter(collider, collider.gameObject.GetComponent<Ball>());
                    break;
                case "COIN":
                    OnTriggerExitWithCoin(collider, collider.gameObject.GetComponent<Coin>());
                    break;
                case "BOOST":
                    OnTriggerExitWithBoost(collider, collider.gameObject.GetComponent<Boost>());
                    break;
            }
        }

        protected virtual void OnTriggerStay(Collider collider)
        {
            // Only three tags are checked while overlapping, and CHARACTER again shares the ball
            // hook.
            switch (collider.gameObject.tag)
            {
                case "SHAPE":
                    OnTriggerStayWithShape(collider, collider.gameObject.GetComponent<Shape>());
                    break;
                case "BALL":
                    OnTriggerStayWithBall(collider, collider.gameObject.GetComponent<Ball>());
                    break;
                case "CHARACTER":
                    OnTriggerStayWithBall(collider, collider.gameObject.GetComponent<Ball>());
                    break;
            }
        }

        /// <summary>
        /// Default hooks do nothing, so an override that calls base loses nothing.
        /// </summary>
        protected virtual void OnCollisionEnterWithPlane(Collision collision)
        {

        }

        protected virtual void OnCollisionEnterWithBall(Collision collision, Ball ball)
        {

        }

        protected virtual void OnCollisionEnterWithShape(Collision collision, Shape shape)
        {

        }

        protected virtual void OnCollisionEnterWithTrampoline(Collision collision, Trampoline trampoline)
        {

        }

        protected virtual void OnCollisionExitWithPlane(Collision collision)
        {

        }

        protected virtual void OnCollisionExitWithBall(Collision collision, Ball ball)
        {

        }

        protected virtual void OnCollisionExitWithShape(Collision collision, Shape shape)
        {

        }

        protected virtual void OnCollisionExitWithTrampoline(Collision collision, Trampoline trampoline)
        {

        }

        protected virtual void OnTriggerEnterWithEvent(Collider collider, Event e)
        {

        }

        protected virtual void OnTriggerEnterWithShape(Collider collider, Shape shape)
        {

        }

        protected virtual void OnTriggerEnterWithBall(Collider collider, Ball ball)
        {

        }

        protected virtual void OnTriggerEnterWithCharacter(Collider collider, Ball ball)
        {

        }

        protected virtual void OnTriggerEnterWithCoin(Collider collider, Coin coin)
        {

        }

        protected virtual void OnTriggerEnterWithBoost(Collider collider, Boost boost)
        {

        }

        protected virtual void OnTriggerExitWithEvent(Collider collider, Event e)
        {

        }

        protected virtual void OnTriggerExitWithShape(Collider collider, Shape shape)
        {

        }

        protected virtual void OnTriggerExitWithBall(Collider collider, Ball ball)
        {

        }

        protected virtual void OnTriggerExitWithCharacter(Collider collider, Ball ball)
        {

        }

        protected virtual void OnTriggerExitWithCoin(Collider collider, Coin coin)
        {

        }

        protected virtual void OnTriggerExitWithBoost(Collider collider, Boost boost)
        {

        }

        protected virtual void OnTriggerStayWithShape(Collider collider, Shape shape)
        {

        }

        protected virtual void OnTriggerStayWithBall(Collider collider, Ball ball)
        {

        }

        protected override void OnStart()
        {
            // Without a MeshFilter the mesh fields stay null, and SetVertexColor cannot be used on
            // this object.
            base.OnStart();
            if (GetComponent<MeshFilter>() != null)
            {
                mesh = GetComponent<MeshFilter>().mesh;
                vertices = mesh.vertices;
                colors = new Color[vertices.Length];
            }
        }

        /// <summary>
        /// Repaints the mesh in one color but keeps its existing mask. A vertex is repainted when
        /// the mesh has no colors at all, or when its current red channel is above zero. Example:
        /// existing colors red, black, red with a blue argument give blue, the buffer's value,
        /// blue.
        /// </summary>
        public virtual void SetVertexColor(Color color)
        {
            var meshColors = mesh.colors;
            for (int i = 0; i < vertices.Length; i++)
            {
                // A vertex that fails the test keeps what the colors buffer already holds, which
                // is zero until an earlier call writes it. meshColors is indexed per vertex, so
                // when it is not empty it must have one entry per vertex.
                if (meshColors.Length == 0 || meshColors[i].r > 0)
                    colors[i] = color;
            }
            // mesh.colors returns a copy, so the mesh changes only when the array is assigned
            // back.
            mesh.colors = colors;
        }

        protected override void Update()
        {
            base.Update();
            // Culls pieces more than 100 units behind the camera on z. With the camera at z 200, a
            // piece at 99 is destroyed and one at 100 is kept. Figure adds a tighter check of its
            // own.
            if (transform.position.z < controller.cameras.main.transform.position.z - 100)
                this.Destroy(true);
        }
    }
}
