/*
 * Outcomes of reading a backup file: parsed, read failed, missing or corrupted.
 */
namespace Torlara.DataAccess {
    enum BackupReadResultScenario {
        FileParsingSuccess,
        FileReadFailed,
        FileNotFound,
        FileCorrupted
    }
}
