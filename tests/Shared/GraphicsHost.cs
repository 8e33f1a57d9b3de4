using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace EvriVia.Tests
{
	/// <summary>
	/// One Game with a real GraphicsDevice (under Xvfb in CI), on one thread of its own: MonoGame
	/// wants every GL call on the thread that made the device. Tests hand their work to Run.
	/// </summary>
	public sealed class GraphicsHost
	{
		public static readonly GraphicsHost Instance = new GraphicsHost();

		private readonly BlockingCollection<Action> m_queue = new BlockingCollection<Action>();
		public Game Game { get; private set; }
		public GraphicsDevice Device { get; private set; }

		private GraphicsHost()
		{
			Exception startError = null;
			var ready = new ManualResetEventSlim();
			var thread = new Thread(() =>
			{
				try
				{
					Game = new Game();
					var manager = new GraphicsDeviceManager(Game);
					((IGraphicsDeviceManager)manager).CreateDevice();
					Device = Game.GraphicsDevice;
				}
				catch (Exception e) { startError = e; }
				ready.Set();
				foreach (var action in m_queue.GetConsumingEnumerable())
					action();
			}) { IsBackground = true, Name = "GraphicsHost" };
			thread.Start();
			ready.Wait();
			if (startError != null)
				ExceptionDispatchInfo.Capture(startError).Throw();
		}

		/// <summary>Runs the action on the device's thread and rethrows what it throws.</summary>
		public static void Run(Action<GraphicsDevice> action)
		{
			Run(d => { action(d); return 0; });
		}

		public static T Run<T>(Func<GraphicsDevice, T> func)
		{
			var host = Instance;
			T result = default(T);
			Exception error = null;
			using (var done = new ManualResetEventSlim())
			{
				host.m_queue.Add(() =>
				{
					try { result = func(host.Device); }
					catch (Exception e) { error = e; }
					finally { done.Set(); }
				});
				done.Wait();
			}
			if (error != null)
				ExceptionDispatchInfo.Capture(error).Throw();
			return result;
		}

		/// <summary>Draws into a cleared w x h render target and gives its pixels back.</summary>
		public static Color[] Render(int w, int h, Color clear, Action<GraphicsDevice> draw)
		{
			return Run(d =>
			{
				using (var target = new RenderTarget2D(d, w, h))
				{
					d.SetRenderTarget(target);
					d.Clear(clear);
					draw(d);
					d.SetRenderTarget(null);
					var pixels = new Color[w * h];
					target.GetData(pixels);
					return pixels;
				}
			});
		}
	}
}
