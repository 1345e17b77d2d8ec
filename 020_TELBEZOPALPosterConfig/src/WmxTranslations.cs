namespace TELBEZO.PAL.PosterConfig
{
    /// <summary>
    /// The texts of the poster configuration window.
    /// </summary>
    internal static class WmxTranslations
    {
        internal const string MAIN_WINDOW_TITLE = "PAL Poster Configuration";
        internal const string DATA_SERVER = "Data Service";
        internal const string RESULTS_BOX = "Test Results";
        internal const string LOG_PRE_2018_WARNINGS = "Write warning events to the log file";
        internal const string BUTTON_TEST = "Test";
        internal const string BUTTON_SAVE = "Save";
        internal const string BUTTON_EXIT = "Exit";
        internal const string BUTTON_DONE = "Done";
        internal const string MSG_VALID = "OK";
        internal const string MSG_INVALID_HOST = "The server address {0} is not a valid Cloud HIVE address.";
        internal const string MSG_INVALID_DAYS = "The number of days must be between 1 and 32767.";
        internal const string MSG_LOG_PATH_INVALID = "The log folder is not set.{0}{1}";
        internal const string MSG_PATH_INVALID = "The folder does not exist:{0}{1}";
        internal const string MSG_SAVED = "The settings are saved.";
        internal const string MSG_SAVED_TITLE = "Settings";
        internal const string MSG_VALIDATEORINSTALL = "This computer has no organisation. Validate the organisation or install PAL first.";
        internal const string MSG_WARN_UNSAVED_CHANGESL1 = "Discard the changes that are not saved?";
        internal const string MSG_WARN_UNSAVED_CHANGESL2 = "Unsaved changes";
        internal const string MSG_TEST_FAILED_LOGGER = "The log folder cannot be written.";
        internal const string MSG_TEST_LOGGER_SUCCEEDED = "The log folder can be written.";
        internal const string MSG_TEST_POSTER_SERVICE_FAILED = "The poster service cannot be started.";
        internal const string MSG_TEST_HOST_SUCCEED = "The server answered: ";
        internal const string MSG_TEST_HOST_FAILED_404 = "The server does not know this organisation: ";
        internal const string MSG_TEST_HOST_FAILED_NOTFOUND = "The server cannot be reached:";
        internal const string MSG_TEST_HOST_FAIL_404_NOTFOUND = "No server address is set: {0}";
        internal const string MSG_INVALIDURL_FAILED = "The server address must start with http: ";
        internal const string TEST_PASSED = "Test passed";
        internal const string TEST_FAILED = "Test failed";
        internal const string TEST_RESULTS_TITLE = "Test Results";
    }
}
