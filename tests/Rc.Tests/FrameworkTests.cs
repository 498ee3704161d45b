using System;
using Sonic.PluginFramework;
using Xunit;

namespace Rc.Tests
{
    public class FrameworkTests
    {
        [Fact]
        public void TasksRefuseRemovalAndClearingOnceFilled()
        {
            Tasks tasks = new Tasks();
            tasks.Clear();
            Task task = new Task { Key = "data" };
            tasks.Add(task);

            Assert.Same(task, tasks["data"]);
            Assert.Null(tasks["audio"]);
            Assert.Throws<Exception>(() => tasks.Remove(task));
            Assert.Throws<Exception>(() => tasks.Clear());
            Assert.Single(tasks);
        }
    }
}
