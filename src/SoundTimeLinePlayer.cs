using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Reads the story dialogue files: a header row, then one row a line: timeLine,filePath,text.
/// </summary>
public class SoundTimeLinePlayer
{
    public class TimeLineData
    {
        public string filePath;
        public string text;
        /// <summary>
        /// A number; the stories that pick the head icon from it read it as icon index + 1.
        /// </summary>
        public float timeLine;
    }

    public static readonly SoundTimeLinePlayer Instance = new SoundTimeLinePlayer();

    public List<TimeLineData> ReadVoiceData(string csv)
    {
        List<string[]> rows = CSV.Decode(csv);
        List<TimeLineData> datas = new List<TimeLineData>();
        for (int i = 1; i < rows.Count; i++)
        {
            datas.Add(ToData(rows[i]));
        }
        return datas;
    }

    TimeLineData ToData(string[] row)
    {
        TimeLineData data = new TimeLineData();
        data.timeLine = float.Parse(row[0], CultureInfo.InvariantCulture);
        data.filePath = row[1];
        data.text = row[2];
        return data;
    }
}
