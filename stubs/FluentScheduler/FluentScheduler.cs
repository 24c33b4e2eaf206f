/*
 * Stand-in for the FluentScheduler package, which the package registry here does not serve. It
 * holds only the members that the agent's Program calls: AddJob runs the job on a real timer,
 * first after one interval and then every interval, for as long as the process lives.
 */
namespace FluentScheduler
{
    public static class JobManager
    {
        // Kept here so that the timers are not collected while the process waits.
        private static readonly List<Timer> Timers = new();

        /// <summary>
        /// Nothing to prepare: each job gets its own timer when it is added.
        /// </summary>
        public static void Initialize() { }

        public static void AddJob(Action job, Action<Schedule> schedule)
        {
            var plan = new Schedule();
            schedule(plan);
            lock (Timers) Timers.Add(new Timer(_ => job(), null, plan.Interval, plan.Interval));
        }
    }

    public class Schedule
    {
        internal TimeSpan Interval { get; set; }

        public TimeUnit ToRunEvery(int interval) => new TimeUnit(this, interval);
    }

    public class TimeUnit
    {
        private readonly Schedule schedule;
        private readonly int interval;

        internal TimeUnit(Schedule schedule, int interval)
        {
            this.schedule = schedule;
            this.interval = interval;
        }

        public void Minutes() => schedule.Interval = TimeSpan.FromMinutes(interval);
    }
}
