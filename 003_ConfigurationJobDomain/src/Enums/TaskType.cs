/*
 * Task action types with explicit int codes. No member is 0, so a Task whose TaskActionType is
 * never set holds an unnamed value. The codes are not contiguous: 2, 5, 6, 9, 29 and 30 are
 * skipped. Looping over a numeric range or casting arbitrary integers can therefore produce values
 * with no name, and Enum.IsDefined tells them apart.
 */
namespace ConfigurationJob.Domain.Enums;
public enum TaskType : int
{
    TASK_TYPE_SW_UPGRADE = 1,
    TASK_TYPE_CP_OVERRIDE = 3,
    TASK_TYPE_CP_UPLOAD = 4,
    TASK_TYPE_APPLY_TEMPLATE = 7,
    TASK_TYPE_PARAMETERS = 8,
    TASK_TYPE_SW_UPGRADE_CH = 10,
    TASK_TYPE_RECOVERY = 11,
    TASK_TYPE_RECOVERY_FP = 12,
    TASK_TYPE_SPECIAL_PARAMETERS = 13,
    TASK_TYPE_SPECIAL_CWG = 14,
    TASK_TYPE_APPLY_FLEETMAP_TEMPLATE = 15,
    TASK_TYPE_APPLY_NETWORK_TEMPLATE = 16,
    TASK_TYPE_SET_LANGUAGES = 17,
    TASK_TYPE_BACKUP_CP = 18,
    TASK_TYPE_APPLY_USER_DATA = 19,
    TASK_TYPE_APPLY_HOT_FIX = 20,
    TASK_TYPE_CONVERT_MODEL_TYPE = 21,
    TASK_TYPE_APPLY_PROFILE = 22,
    TASK_TYPE_APPLY_ENFORCE_PROFILE = 23,
    TASK_TYPE_FEATURES = 24,
    TASK_TYPE_RESTORE_RADIO = 25,
    TASK_TYPE_APPLY_ALERT_PARAMETERS = 26,
    TASK_TYPE_ADD_ANDROID_APPLICATIONS = 27,
    TASK_TYPE_DELETE_ANDROID_APPLICATIONS = 28,
    TASK_TYPE_ADD_ANDROID_DPP = 31,
    TASK_TYPE_RESTORE_PERMANENT_DISABLE_V2 = 32,
}
