/*
 * Holds the host's single project and rebuilds the positioning engine when that project changes.
 * Global gives one lazily created shared instance. RehashAsync runs one rehash at a time: it
 * fetches the user's projects, requires exactly one, stores it, then calls PokeAndWait on the
 * update task built in the constructor. That task loads event parameters, the cube map and
 * devices, calls Program.Ips.Rehash, and reports the IpsProjectRerunFailure alarm as Off or On.
 * Subscribers learn the outcome through RehashingCompleted or RehashingFailed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Veltelio.IndoorPositioning;
using static Veltelio.IndoorPositioning.Logging;
using Veltelio.IndoorPositioningSystem.Host.OfflineClients;
using Veltelio.SmuxClient.Implementation.Extensions;
using Veltelio.UnityWebService.Client;
using Veltelio.Utils.CommonStd.OperationContext;
using Veltelio.Utils.CommonStd.Tasks;

namespace Veltelio.IndoorPositioningSystem.Host
{
    public class ProjectData
    {
        /// <summary>
        /// Guards only the creation and replacement of the shared instance, not the instance's own
        /// members.
        /// </summary>
        private static readonly object DataLock = new object();
        private static ProjectData _data;
        private readonly DoubleAsyncTask _projectUpdater;
        /// <summary>
        /// Lets one rehash run at a time; later calls wait in RehashAsync until the running one
        /// releases it.
        /// </summary>
        private readonly SemaphoreSlim _rehashSync = new SemaphoreSlim(1);
        /// <summary>
        /// Set only through ProjectModifiedTimestamp; while null, the project's own last-modified
        /// time is used.
        /// </summary>
        private DateTime? _projectModifiedTimestamp;
        private UserProjectsProject _project;

        public ProjectData()
        {
            // The update body reads everything through Global rather than this instance, so it
            // acts on whichever instance Global holds when it runs.
            _projectUpdater = new DoubleAsyncTask(async () =>
            {
                try
                {
                    Log($"Project {Global.Project.Name} was modified. Rehashing... (OperationId: {OperationContext.OperationId})");
                    await Program.TrafficServerClient.WriteTelemetry(new TelemetryInfo("ProjectModifiedRecived",
                        TelemetryType.Trace, TraceSeverityLevel.Information)
                    {
                        Properties = new Dictionary<string, string>
                        {
                            {"Project name", Global.Project.Name},
                            {"Project Id", Global.Project.ProjectId.ToString()}
                        }
                    });
                    var parameters = await OfflineClients.OfflineClients.UseLocalIfError(Program.ApiProjectClient.GetProjectEventParametersAsync(Global.Project.ProjectId), "ApiProjectClient.GetProjectEventParametersAsync", Global.Project.ProjectId.ToString());

                    // Only parameters with HasSettings become EventParameters.
                    var ipsEventParameters = parameters.Parameters
                        .Where(x => x.HasSettings)
                        .Select(p => new EventParameters(p.DeviceId, p.ZoneId, p.IsEnabled, p.AlarmType, p.ActivationDelay, p.ActiveTimers)).ToList();

                    var cubeMapData = await Program.GetCubeMapAsync().ConfigureAwait(false);
                    var devices = await Program.GetDevicesAsync().ConfigureAwait(false);
                    await Program.Ips.Rehash(cubeMapData, devices, ipsEventParameters);
                    await Program.TrafficServerClient.WriteTelemetry(new TelemetryInfo("RehashingComplete",
                        TelemetryType.Request, TraceSeverityLevel.Information)
                    {
                        Properties = new Dictionary<string, string>
                        {
                            {"Project name", Global.Project.Name},
                            {"Project Id", Global.Project.ProjectId.ToString()}
                        }
                    });
                    // Success is reported as the IpsProjectRerunFailure alarm being Off.
                    await Program.ReportIpsMalfunctionToWorld(AlarmStateCodes.Off, AlarmTypeCodes.IpsProjectRerunFailure);
                }
                catch (Exception ex)
                {
                    // Exceptions from the steps above stop here: they are logged and reported as
                    // the alarm being On, so RehashAsync does not raise RehashingFailed for them.
                    LogError($"ProjectUpdater exception: {ex.Message} StackTrace: {ex.StackTrace}");
                    await Program.ReportIpsMalfunctionToWorld(AlarmStateCodes.On, AlarmTypeCodes.IpsProjectRerunFailure);
                }
            });
        }

        /// <summary>
        /// Created on first read under DataLock, so concurrent first reads share one instance; the
        /// setter can swap in another instance.
        /// </summary>
        public static ProjectData Global
        {
            get
            {
                lock (DataLock)
                {
                    return _data ?? (_data = new ProjectData());
                }
            }
            set
            {
                lock (DataLock)
                {
                    _data = value;
                }
            }
        }

        public Token Token { get; set; }

        public UserProjectsProject Project
        {
            get
            {
                // The first read blocks on GetProject. Later reads return the stored project until
                // RehashAsync or the internal setter replaces it.
                if (_project is null)
                {
                    _project = AsyncHelper.RunSyncPreserveContext(GetProject);
                    return _project;
                }

                return _project;
            }
            internal set => _project = value;
        }

        public bool HasToWaitForNewProfile { get; set; }

        public DateTime ProjectModifiedTimestamp
        {
            // Reading this before any value was set can trigger the project fetch through Project.
            get => _projectModifiedTimestamp ?? Project.LastModifiedTimeUtc;
            set => _projectModifiedTimestamp = value;
        }

        public Guid? ProjectZoneId { get; set; }

        /// <summary>
        /// Requires exactly one project. With zero or several, the error is logged locally and sent
        /// to the API, and the process exits with code 1, so the code below runs only when there is
        /// a single project.
        /// </summary>
        protected UserProjectsProject SelectProject(List<UserProjectsProject> projects)
        {
            if (!projects.Any())
            {
                LogError("IPS user has 0 projects associated with it");
                Debugger.Break();
                AsyncHelper.RunSyncPreserveContext(() => Program.LogToApi(ApiLogLevel.Error, "IPS user has 0 projects associated with it", ""));
                Log("This program will now terminate");
                Environment.Exit(1);
            }

            if (1 < projects.Count)
            {
                LogError($"IPS user has {projects.Count} projects associated with it. Ensure that only a single project is associated with it.");
                Debugger.Break();
                AsyncHelper.RunSyncPreserveContext(() => Program.LogToApi(ApiLogLevel.Error, $"IPS user has {projects.Count} projects associated with it. Ensure that only a single project is associated with it.", ""));
                Log("This program will now terminate");
                Environment.Exit(1);
            }

            var project = projects.First();
            Log($"Got project {project.Name} with ID {project.ProjectId}");

            return project;
        }

        /// <summary>
        /// The argument is only passed on to the event handlers.
        /// </summary>
        public async Task RehashAsync(ProjectModifiedEventArgs e)
        {
            //Only one rehash at a time
            await _rehashSync.WaitAsync();
            try
            {
                var timer = new Stopwatch();
                timer.Start();

                UserProjectsProject project;

                // A failed fetch raises RehashingFailed and returns without touching Project or
                // the engine; the finally below still releases the semaphore.
                try
                {
                    project = await GetProject();
                }
                catch (Exception ex)
                {
                    OnRehashingFailed(e, ex);
                    return;
                }

                // The update body reads Global.Project, so the new project must be stored before
                // it runs for the new name and id to appear.
                Project = project;

                //Give IndoorProject all the data it needs.
                await _projectUpdater.PokeAndWait();

                // Raised whenever PokeAndWait returns, even if the update body failed, because
                // that body catches its own errors.
                OnRehashingCompleted(e);

                // The measured duration covers the fetch and the update, not the wait for the
                // semaphore, and is sent in milliseconds.
                timer.Stop();
                await Program.TrafficServerClient.WriteTelemetry(new TelemetryInfo
                {
                    TelemetryType = TelemetryType.Request,
                    Title = "RehashingProject",
                    ApplicationVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                    SeverityLevel = TraceSeverityLevel.Information,
                    Metrics = new Dictionary<string, double> { { "Duratrion", timer.ElapsedMilliseconds } },
                    Properties = new Dictionary<string, string>
                    {
                        {"Project name", Project.Name},
                        {"Project Id", Project.ProjectId.ToString()}
                    }
                });
            }
            finally
            {
                // Allow the next rehash
                _rehashSync.Release();
            }
        }

        /// <summary>
        /// Queries the self user's projects with the shown arguments. SelectProject then ends the
        /// process unless exactly one project came back.
        /// </summary>
        private async Task<UserProjectsProject> GetProject()
        {
            //Request updated project
            var projects = await OfflineClients.OfflineClients.UseLocalIfError(Program.ApiUsersClient.GetUserProjectsAsync("self", "controllers-all", false), "ApiUsersClient.GetUserProjectsAsync", "self", "controllers", false.ToString());

            //Select a single project
            return SelectProject(projects.Projects);
        }

        public event ProjectModifiedEventHandler RehashingCompleted;

        protected void OnRehashingCompleted(ProjectModifiedEventArgs e)
        {
            // Handlers run inline while the semaphore is still held, so a handler must not wait
            // for another RehashAsync call.
            RehashingCompleted?.Invoke(this, e);
        }

        public class RehashingFailedEventArgs : EventArgs
        {
            public RehashingFailedEventArgs(ProjectModifiedEventArgs e, Exception exception)
            {
                ProjectModifiedEventArgs = e;
                Exception = exception;
            }

            public ProjectModifiedEventArgs ProjectModifiedEventArgs { get; protected set; }
            public Exception Exception { get; protected set; }
        }

        public event RehashingFailedEventHandler RehashingFailed;

        protected void OnRehashingFailed(ProjectModifiedEventArgs e, Exception exception)
        {
            RehashingFailed?.Invoke(this, new RehashingFailedEventArgs(e, exception));
        }

        public delegate void RehashingFailedEventHandler(object sender, RehashingFailedEventArgs e);
    }

    /// <summary>
    /// Carries the timestamp the project had before the change; ProjectData only forwards it to its
    /// event handlers.
    /// </summary>
    public class ProjectModifiedEventArgs
    {
        public ProjectModifiedEventArgs(DateTime previousTimestamp)
        {
            PreviousTimestamp = previousTimestamp;
        }

        public DateTime PreviousTimestamp { get; protected set; }
    }
}
