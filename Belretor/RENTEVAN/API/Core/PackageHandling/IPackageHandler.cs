using Belretor.RENTEVAN.Protocol.Core.Protocol;
using System;

namespace Belretor.RENTEVAN.API.Core.PackageHandling {

    /// <summary>
    /// Обработчик пакетов
    /// </summary>
    public interface IPackageHandler {

        /// <summary>
        /// Обработать пакет и передать его дальше.
        /// Для обработки исходяего пакета - <see cref="Protocol.Core.Protocol.MessagePackage.CorrelationId"/> = <see cref="Guid.Empty"/>
        /// </summary>
        /// <param name="package">пакет</param>
        /// <param name="next">следующая функция</param>
        void HandlePackage(MessagePackage package, Action<MessagePackage> next);
    }
}
