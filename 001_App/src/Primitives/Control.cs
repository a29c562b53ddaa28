using Animation;

namespace Primitives
{
	/// <summary>
	/// A scene node that rays can pick and that holds resources to release when it is dropped.
	/// PrimitiveBase's base, named InputDevice there before.
	/// </summary>
	public abstract class Control : Canvas2
	{
		private bool collidable = true;
		
		/// <summary>
		/// Whether picking rays hit the node.
		/// </summary>
		public bool Collidable {
			get {
				return this.collidable;
			}
			set {
				this.collidable = value;
			}
		}
		
		/// <summary>
		/// Releases what the node holds; the node is not drawn again afterwards.
		/// </summary>
		public virtual void Dispose()
		{
		}
	}
}
