namespace Privivan.Ui.Forms {
	/// <summary>
	/// Width of one day on the timeline.
	/// </summary>
	public interface ITimelineConfiguration {
		/// <summary>
		/// breite eines tages
		/// </summary>
		float DayWidth { get; }
	}
}
