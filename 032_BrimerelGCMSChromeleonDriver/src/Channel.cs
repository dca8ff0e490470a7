/*
 * Defines channel devices whose data range comes from a class-level ChannelAttribute and which
 * track whether acquisition is running. ChannelBase builds its channel in the CreateDevice
 * override, which the DeviceBase constructor calls before ChannelBase's own constructor body runs.
 * That body then hooks the channel's broadcast, acquisition-on, acquisition-off and data-finished
 * callbacks. The three command and data handlers update IsAcquiring before raising the matching
 * public event, so subscribers already see the new state.
 */
namespace Brimerel.GCMS.Chromeleon.Driver {
	using System;
	using Mivotor.Chromeleon.DDK;
	using Mivotor.Chromeleon.Symbols;

	[AttributeUsage(AttributeTargets.Class)]
	public class ChannelAttribute : DeviceAttribute {
		/// <summary>
		/// Min, Max and Digits set the range and precision of the channel's double value, and
		/// UnitResource is resolved as a string resource to give its unit.
		/// </summary>
		public ChannelAttribute(
			string nameResource, string helpTextResource, double min, double max, int digits, string unitResource)
			: base(nameResource, helpTextResource) {
			Min = min;
			Max = max;
			Digits = digits;
			UnitResource = unitResource;
		}

		public double Min { get; private set; }

		public double Max { get; private set; }

		public int Digits { get; private set; }

		public string UnitResource { get; private set; }
	}

	public abstract class ChannelBase<TDriver> : DeviceBase<TDriver> where TDriver : IDriver {
		public event EventHandler<CommandEventArgs> AcquisitionOn;

		public event EventHandler<CommandEventArgs> AcquisitionOff;

		public event EventHandler<DataFinishedEventArgs> DataFinished;

		public ChannelBase(string name, IDDK ddk, TDriver driver)
			: base(name, ddk, driver) {
			IsAcquiring = false;

			// Device was already assigned by the base constructor, so Channel can be cast and
			// subscribed to here.
			Channel.OnBroadcast += OnBroadcast;
			Channel.AcquisitionOnCommand.OnCommand += OnAcquisitionOn;
			Channel.AcquisitionOffCommand.OnCommand += OnAcquisitionOff;
			Channel.OnDataFinished += OnDataFinished;
		}

		protected IChannel Channel {
			get {
				return (IChannel)Device;
			}
		}

		protected bool IsAcquiring { get; private set; }

		protected void OnBroadcast(BroadcastEventArgs args) {
			if (args == null) {
				return;
			}

			switch (args.Broadcast) {
				// An acquisition broadcast only clears the flag, while stop, done and shutdown
				// also call NoMoreData on the channel; any other broadcast leaves the state
				// unchanged.
				case Broadcast.Acquisition:
					IsAcquiring = false;
					break;
				case Broadcast.STOP:
				case Broadcast.Done:
				case Broadcast.ShutdownDevice:
					IsAcquiring = false;
					Channel.NoMoreData();
					break;
			}
		}

		protected virtual void OnAcquisitionOn(CommandEventArgs args) {
			IsAcquiring = true;
			if (AcquisitionOn != null) {
				AcquisitionOn(this, args);
			}
		}

		protected virtual void OnAcquisitionOff(CommandEventArgs args) {
			// Outside a baseline-monitor context the flag stays set after acquisition off until
			// OnDataFinished or a broadcast clears it; the event is raised in both cases.
			if (args != null && IsBaselineMonitor(args.RunContext)) {
				IsAcquiring = false;
			}
			if (AcquisitionOff != null) {
				AcquisitionOff(this, args);
			}
		}

		protected virtual void OnDataFinished(DataFinishedEventArgs args) {
			IsAcquiring = false;
			if (DataFinished != null) {
				DataFinished(this, args);
			}
		}

		protected override IDevice CreateDevice(string name, IDDK ddk) {
			Type type = GetType();

			// Inherited attributes count, and a channel class without one cannot be built, so
			// construction throws.
			ChannelAttribute attribute = GetCustomAttribute<ChannelAttribute>(type, true);
			if (attribute == null) {
				throw new Exception("No ChannelAttribute on channel.");
			}

			ITypeDouble framerate = ddk.CreateDouble(attribute.Min, attribute.Max, attribute.Digits);
			framerate.Unit = GetStringResource(type, attribute.UnitResource);

			return ddk.CreateChannel(name, HelpText, framerate);
		}

		protected bool IsBaselineMonitor(IRunContext context) {
			if (context == null) {
				return false;
			}
			// Example: a manual execution that is not a sample run gives true, while a sample run
			// or a null context gives false.
			return context.IsExecution && context.IsManual && !context.IsSample;
		}
	}
}
