/*
 * Component setup states and product release types; Undefined means no release label.
 */
namespace EnvironmentConfig.DataValue
{
    public enum ComponentSetupState { WaitToInstall = 1, Installled = 2, Unintalled = 3 }
    public enum ProductReleaseType {Release = 0, Beta = 1, Debug = 2, Undefined = 3}
}
