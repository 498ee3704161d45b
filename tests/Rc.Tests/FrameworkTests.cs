/*
 * Checks two plugin framework classes: Tasks, found by key, giving null for a key it lacks and
 * throwing on Remove and Clear once it holds a task; and Service, which throws with a message
 * naming what is missing when asked before its assembly or class name is set, and stays unstarted
 * when the class named is not a service.
 */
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
            // Clearing while empty is expected to pass, unlike the Clear on the filled collection
            // below.
            tasks.Clear();
            Task task = new Task { Key = "data" };
            tasks.Add(task);

            Assert.Same(task, tasks["data"]);
            Assert.Null(tasks["audio"]);
            Assert.Throws<Exception>(() => tasks.Remove(task));
            Assert.Throws<Exception>(() => tasks.Clear());
            Assert.Single(tasks);
        }

        [Fact]
        public void ServiceStartsOnFirstRequestOnlyWhenFullyDescribed()
        {
            Service noAssembly = new Service();
            noAssembly.ClassName = "System.Object";
            Assert.Equal("No class assembly defined", Assert.Throws<Exception>(() => noAssembly.GetService(typeof(object))).Message);

            Service noClass = new Service();
            noClass.ClassAssembly = typeof(object).Assembly;
            Assert.Equal("No class name defined", Assert.Throws<Exception>(() => noClass.GetService(typeof(object))).Message);

            Service notAService = new Service();
            notAService.ClassAssembly = typeof(object).Assembly;
            notAService.ClassName = "System.Object";
            Assert.Throws<Exception>(() => notAService.GetService(typeof(object)));
            Assert.False(notAService.IsStarted);
            // OnDemand is the startup kind a Service has when none is set.
            Assert.Equal(StartupKind.OnDemand, notAService.StartupKind);
        }
    }
}
