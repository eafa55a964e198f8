using System;

namespace EnvironmentConfig.License
{
    /// <summary>
    /// Представляет метод, который будет обрабатывать событие, если у синглетона изменио зарегистрированное значение
    /// </summary>
    public delegate void ChangedRegisterInfoHandler(object sender, EventArgs e);
}
