# Builds everything and runs the tests (make test), or starts the program (make run [FILE=path]).
CONFIG ?= Debug
TESTS = tests/MiraTo.D3Viewer.Tests/bin/$(CONFIG)/net48
XUNIT = $(HOME)/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe

.PHONY: build test run example

build:
	dotnet build MiraTo.D3Viewer.sln -c $(CONFIG)

test: build
	$(if $(DISPLAY),,xvfb-run -a -s "-screen 0 1024x768x24") mono $(XUNIT) $(TESTS)/MiraTo.D3Viewer.Tests.dll -noappdomain -parallel none

run: build
	cd MiraTo.D3Viewer.Wellatec/bin/$(CONFIG)/net48 && MONO_IOMAP=all mono MiraTo.D3Viewer.Wellatec.exe $(if $(FILE),$(abspath $(FILE)))

example: build
	cd examples/D3ViewerExample/bin/$(CONFIG)/net48 && MONO_IOMAP=all mono D3ViewerExample.exe $(abspath $(or $(FILE),examples/sample.tdr))
