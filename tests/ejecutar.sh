#!/usr/bin/env bash
# Compila todo y corre las pruebas bajo Mono, desde la carpeta de salida (que tiene SAT/XSLT y datos/).
# Corren en el dominio principal, con el App.config de las pruebas como el del proceso: en un dominio
# secundario, Mono deja de leer appSettings en cuanto se crea un cliente de servicio web.
set -e
cd "$(dirname "$0")/.."
dotnet build CFDI.slnx -nologo -v q
cd tests/bin/Debug/net48
cp "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/{xunit.console.exe,xunit.runner.*.dll} .
cp Pruebas.dll.config xunit.console.exe.config
MONO_IOMAP=all xvfb-run -a mono xunit.console.exe Pruebas.dll -parallel none -noshadow -appdomains denied
