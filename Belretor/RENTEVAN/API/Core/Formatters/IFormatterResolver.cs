using System;

namespace Belretor.RENTEVAN.API.Core.Formatters {

    /// <summary>
    /// Регистратор форматтеров
    /// </summary>
    public interface IFormatterResolver {

        /// <summary>
        /// Зарегистрировать форматтер для сообщения
        /// </summary>
        /// <param name="messageType">Тип сообщения</param>
        /// <param name="formatter">Форматтер</param>
        void RegisterFormatter(Type messageType, IFormatter formatter);

        /// <summary>
        /// Получить подходящий форматтер для указанного типа сообщения
        /// </summary>
        /// <param name="messageType">Тип сообщения</param>
        IFormatter ResolverFormatter(Type messageType);
    }
}
