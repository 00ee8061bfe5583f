/*
 * Shows an AppointmentItem: subject, organizer and location, each marked with its field's hits,
 * then start and end times, then the body; any other object leaves the pane empty.
 */
using System;
using TORTEZA.SysMessagingItems;

namespace SysFramework.Widgets.SysMessagingPreviewList.TabControls
{
    /// <summary>Preview of a calendar item: its fields and its body with the hits highlighted.</summary>
    public class SysCalendarPreviewTabControl : SysPreviewTabControl
    {
        protected override void ShowItem(object p_item)
        {
            AppointmentItem appointment = p_item as AppointmentItem;
            if (appointment == null) return;
            AddField("Subject", "Subject", appointment.Subject);
            AddField("Organizer", "Organizer", appointment.Organizer);
            AddField("Location", "Location", appointment.Location);
            // DateTime.MinValue means the time is not set, so no line is added; a null field name
            // shows the value without marks.
            if (appointment.Start != DateTime.MinValue) AddField("Start", null, appointment.Start.ToString());
            if (appointment.End != DateTime.MinValue) AddField("End", null, appointment.End.ToString());
            AddTextBody(appointment.Body);
        }
    }
}
