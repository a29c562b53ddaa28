namespace App.Geometry
{
	/// <summary>
	/// The GL objects of one off-screen target as FramebufferFactory made them. -1 marks a part
	/// that was not made (no multisample framebuffer, no renderbuffers, at one sample).
	/// </summary>
	public class FramebufferHandle
	{
		private int width;
		private int height;
		private int framebuffer;
		private int multisampleFramebuffer;
		private int depthRenderbuffer;
		private int colorRenderbuffer;
		private int samples;

		public FramebufferHandle(int Width, int Height, int Framebuffer, int MultisampleFramebuffer, int DepthRenderbuffer, int ColorRenderbuffer, int Samples)
		{
			this.width = Width;
			this.height = Height;
			this.framebuffer = Framebuffer;
			this.multisampleFramebuffer = MultisampleFramebuffer;
			this.depthRenderbuffer = DepthRenderbuffer;
			this.colorRenderbuffer = ColorRenderbuffer;
			this.samples = Samples;
		}

		public int Width { get { return width; } }

		public int Height { get { return height; } }

		/// <summary>
		/// The framebuffer that holds the colour and depth textures.
		/// </summary>
		public int Framebuffer { get { return framebuffer; } }

		/// <summary>
		/// The framebuffer drawn into when Samples is above 1; ResolveFramebuffer copies it into
		/// Framebuffer.
		/// </summary>
		public int MultisampleFramebuffer { get { return multisampleFramebuffer; } }

		public int DepthRenderbuffer { get { return depthRenderbuffer; } }

		public int ColorRenderbuffer { get { return colorRenderbuffer; } }

		public int Samples { get { return samples; } }

		public bool IsCreated = false;

		/// <summary>
		/// Set by BindFramebuffer.
		/// </summary>
		public bool IsBound = false;
	}
}
