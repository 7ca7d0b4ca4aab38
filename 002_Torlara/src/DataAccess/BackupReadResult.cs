/*
 * Carries the outcome of reading the offline-session backup file as a scenario value plus, on
 * success only, the file's lines. The three factories fix each pairing, so content is null
 * whenever the scenario is a read failure or a missing file.
 */
using UnityEngine;

namespace Torlara.DataAccess {
    class BackupReadResult {
        public BackupReadResultScenario resultScenario;
        public string[] content;

        public static BackupReadResult CreateFrom(string[] content) {
            return new BackupReadResult() {
                resultScenario = BackupReadResultScenario.FileParsingSuccess,
                content = content
            };
        }

        public static BackupReadResult ReadFailure() {
            return new BackupReadResult() {
                content = null,
                resultScenario = BackupReadResultScenario.FileReadFailed
            };
        }

        public static BackupReadResult FileNotFound() {
            return new BackupReadResult() {
                content = null,
                resultScenario = BackupReadResultScenario.FileNotFound
            };
        }
    }
}
