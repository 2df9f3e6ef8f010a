/*
 * Holds the entries read from news.json and turns them into display rows: GetViewData sorts by the
 * DateTime value, then copies each entry into a ViewData whose Date is already text, so views need
 * no formatting of their own.
 */
using System.Text.Json.Serialization;

namespace CSSourceLauncherShared.Models
{
    public class NewsModel
    {
        [JsonPropertyName("News")]
        public List<Entry> News { get; set; } = new List<Entry>();

        /// <summary>
        /// One ViewData per entry, newest first, the date as display text.
        /// </summary>
        public List<ViewData> GetViewData()
        {
            // OrderByDescending is stable, so equal dates keep their news.json order; the format
            // gives a two-digit day and month and a four-digit year, separated by dots.
            return News
                .OrderByDescending(n => n.Date)
                .Select(n => new ViewData { Title = n.Title, Text = n.Text, Date = n.Date.ToString("dd.MM.yyyy") })
                .ToList();
        }

        public class Entry
        {
            [JsonPropertyName("Title")]
            public string Title { get; set; } = "";

            [JsonPropertyName("Text")]
            public string Text { get; set; } = "";

            [JsonPropertyName("Date")]
            public DateTime Date { get; set; }
        }

        public class ViewData
        {
            public string Title { get; set; } = "";
            public string Text { get; set; } = "";
            public string Date { get; set; } = "";
        }
    }
}
