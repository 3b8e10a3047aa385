/*
 * Keeps the task definitions in one lazily created shared instance, filled from XML text in which
 * each child of the root's tasks element becomes a TaskData keyed by its id. LoadFromText must run
 * first, and GetTaskById returns null for any id it has not loaded.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using System.IO;

public class TaskConfigTable
{
    private static TaskConfigTable mInstance = null;
    private Dictionary<int, TaskData> taskTable = new Dictionary<int, TaskData>();
    public static TaskConfigTable Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new TaskConfigTable();
            }
            return mInstance;
        }
    }

    public void LoadFromText(string text)
    {
        XDocument doc = new XDocument();
        using (StringReader sr = new StringReader(text))
        {
            doc = XDocument.Load(sr);
        }

        // Each row needs all six attributes: id, type, name, descid, rewardid and triggerid. A
        // missing one, a non-numeric value or a repeated id throws and leaves the earlier rows in
        // the table. MinLevel is not read here and stays 0.
        taskTable.Clear();

        XElement root = doc.Root;
        XElement tasks = root.Element("tasks");
        foreach (var node in tasks.Elements())
        {
            TaskData task = new TaskData();
            task.Id = int.Parse(node.Attribute("id").Value);
            task.TaskType = (TaskType)int.Parse(node.Attribute("type").Value);
            task.Name = node.Attribute("name").Value;
            task.DescId = int.Parse(node.Attribute("descid").Value);
            task.RewardId = int.Parse(node.Attribute("rewardid").Value);
            task.TriggerId = int.Parse(node.Attribute("triggerid").Value);

            taskTable.Add(task.Id, task);
        }

        doc = null;
    }

    public TaskData GetTaskById(int id)
    {
        TaskData data = null;
        taskTable.TryGetValue(id, out data);
        return data;
    }
}
