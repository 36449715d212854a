using Telviren.Recorder.ControlMessages; 
using System; 
 
namespace Telviren.SDK.Recorder.Networking.Commands 
{ 
	/// <summary> 
	/// Abstract class for a command 
	/// </summary> 
	/// <typeparam name="T">Type of the class which extends ZeroMQClientBase</typeparam> 
	internal abstract class Command<T> where T : ZeroMQClientBase 
	{ 
		#region Execution 
		/// <summary> 
		/// Execute the command 
		/// </summary> 
		/// <param name="client">A instance of the client we operate on</param> 
		public abstract void Execute(T client); 
 
		/// <summary> 
		/// Called if a command is nullified 
		/// </summary> 
		public virtual void Abort() { } 
		#endregion 
	} 
} 
