#!/usr/bin/env bash
# 构建全部项目并运行全部测试，退出码为测试结果。
set -u
cd "$(dirname "$0")"
dotnet build example || exit 1
dotnet test tests
